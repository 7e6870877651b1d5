namespace ManagedReports.Elements
{
    /// <summary>
    /// A library of report elements shared by the reports rendered together.
    /// </summary>
    public class EMElementLibrary
    {
    }
}
