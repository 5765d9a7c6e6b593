// Stand-in for UnityEngine.Advertisements.Advertisement: ads are always ready; Show plays nothing and reports Finished through the options' callback.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        private static int _shownCount;

        /// <summary>Nothing needs loading here, so the default placement is always ready.</summary>
        public static bool IsReady()
        {
            return true;
        }

        /// <summary>Any named placement is ready.</summary>
        public static bool IsReady(string placementId)
        {
            return !string.IsNullOrEmpty(placementId);
        }

        /// <summary>
        /// Shows nothing: the ad counts as watched to the end, and Finished goes to the caller's
        /// callback before Show returns. A placement that is not ready reports Failed.
        /// </summary>
        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result;
            if (IsReady(placementId))
            {
                _shownCount++;
                Debug.Log("Ads: showed '" + placementId + "' (" + _shownCount + " so far)");
                result = ShowResult.Finished;
            }
            else
            {
                Debug.Log("Ads: '" + placementId + "' not ready");
                result = ShowResult.Failed;
            }

            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }
    }
}
