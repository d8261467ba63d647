using Network;

namespace force
{
}
