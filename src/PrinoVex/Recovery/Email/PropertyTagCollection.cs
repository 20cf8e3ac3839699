namespace PrinoVex.Recovery.Email
{
    /// <summary>
    /// MAPI property tags the conversions write.
    /// </summary>
    public static class PropertyTagCollection
    {
        public const uint PR_MESSAGE_FLAGS = 0x0E070003;
        public const uint PR_ATTACHMENT_LINKID = 0x7FFA0003;
        public const uint PR_ATTACHMENT_CONTACTPHOTO = 0x7FFF000B;
    }
}
