namespace Common.Settings.FeaturesDiscoverability
{
    /// <summary>
    /// Tells which new features the user has not discovered yet and records the ones they have.
    /// </summary>
    public interface IFeaturesDiscoverabilityHelper
    {
        bool IsNew(DiscoverableFeatures feature);

        void MarkAsSeen(DiscoverableFeatures feature);
    }
}
