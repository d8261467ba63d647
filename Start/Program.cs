// The host example: plays Unity's part for the first scene (written with the boot).
public static class Program
{
	public static int Main(string[] args) { return 0; }
}
