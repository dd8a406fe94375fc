using Xunit;

public class Smoke
{
    [Fact]
    public void Loads()
    {
        Program.Execute("load Level0");
        Program.Execute("wait 1");
    }
}
