namespace GooglePlayGames
{
    using System;

    // <summary>A callback used for reporting progress on a particular achievement.</summary>
    // <param name="id">The achievement Id.</param>
    // <param name="progress">
    // The new progress between 0.0 and 1.0.  Note that setting this to 1.0 will
    // automatically unlock the achievement. <param>
    // <param name="callback">A callback invoked on completion with true indicating success.<param>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
