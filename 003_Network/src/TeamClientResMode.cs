/// <summary>
/// Internal responses 0 to 3, pairing accept and refuse for both request and invite.
/// </summary>
enum TeamClientResMode
{
	TeamAcceptRequset,
	TeamAcceptInvite,
	TeamRefuseRequest,
	TeamRefuseInvite,
}
