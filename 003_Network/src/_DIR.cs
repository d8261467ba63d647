/// <summary>
/// Eight directions in clockwise name order from _DIR_UP at 0, with _DIR_WRONG at 8.
/// </summary>
enum _DIR
{
	_DIR_UP,
	_DIR_UPRIGHT,
	_DIR_RIGHT,
	_DIR_RIGHTDOWN,
	_DIR_DOWN,
	_DIR_DOWNLEFT,
	_DIR_LEFT,
	_DIR_LEFTUP,
	_DIR_WRONG,
}
