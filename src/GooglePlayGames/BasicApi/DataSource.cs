namespace GooglePlayGames.BasicApi
{
    /// <summary>The possible data sources when requesting data from a snapshot.</summary>
    public enum DataSource
    {
#pragma warning disable 1591
        /*
         * SERVER LINKED VALUES: Leave these alone!
         */
        ReadCacheOrNetwork,
        /// <summary>
        /// The integer values follow declaration order, so reordering or inserting members changes
        /// what is sent.
        /// </summary>
        ReadNetworkOnly
#pragma warning restore 1591
    }
}
