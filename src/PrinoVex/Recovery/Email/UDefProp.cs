namespace PrinoVex.Email
{
    using System;

    /// <summary>
    /// A user-defined property of a contact.
    /// </summary>
    [Serializable]
    public class UDefProp
    {
        public string name;
        public string value;
    }
}
