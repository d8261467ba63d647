public public void
{
    {
        status_num = (ushort)(status == null ? 0 : status.Length);
        msg.WriteClass(this);
    }
}
