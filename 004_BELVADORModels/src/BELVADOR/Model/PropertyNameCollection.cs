namespace BELVADOR.Model
{
    /// <summary>
    /// Property names raised in change notifications.
    /// </summary>
    public static class PropertyNameCollection
    {
        public const string LastUpdatedOn = "LastUpdatedOn";
    }
}
