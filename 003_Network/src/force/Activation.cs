namespace force
{
}
