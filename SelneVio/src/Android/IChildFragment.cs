namespace SelneVio.Android
{
    /// <summary>
    /// Lets a host fragment forward its own lifecycle to child fragments it manages itself.
    /// </summary>
    public interface IChildFragment
    {
        /// <summary>
        /// Called by the hosting controller when the associated app
        /// is visited. e.g. can be used to restart a refresh timer.
        /// </summary>
        void OnResumeFromParent();

        /// <summary>
        /// Called by the hosting controller when the associated app
        /// is left. e.g. can be used to stop a refresh timer.
        /// </summary>
        void OnPauseFromParent();

        /// <summary>
        /// Used to determine whether the fragment has been added to the activity.
        /// </summary>
        /// <returns></returns>
        bool IsAddedToActivity();
    }
}
