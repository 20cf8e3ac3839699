namespace PrinoVex.Gadgets
{
    /// <summary>The buttons of an alert.</summary>
    public enum Choice
    {
        OK,
        YESNO
    }

    /// <summary>The icon of an alert.</summary>
    public enum IconType
    {
        INFORMATION,
        QUESTION
    }

    /// <summary>What Util.CheckPrerequisite checks.</summary>
    public class Requisite
    {
        public bool AccessToFileSystem { get; set; }
        public bool Redemption { get; set; }
        public bool Outlook { get; set; }
        public bool OutlookConfigured { get; set; }
    }
}
