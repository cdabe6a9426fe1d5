/// <summary>
/// The A/B variables' start: the A/B service is asked once for its values.
/// </summary>
public partial class ABVariables
{
    private static bool s_initialize_called;

    /// <summary>
    /// Asks the A/B service for the tested values; every declared variable whose name it delivers takes its value.
    /// </summary>
    public static void initialize()
    {
        if (s_initialize_called)
        {
            return;
        }
        s_initialize_called = true;
        ABService.fetch_values(ABVariable.deliver_values);
    }
}
