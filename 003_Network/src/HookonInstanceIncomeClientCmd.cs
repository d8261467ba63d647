/// <summary>
/// One round of hook-on income.
/// </summary>
public class HookonInstanceIncomeClientCmd
{
    public OnHookAward award = new OnHookAward();
}
