// Stand-in for UnityEngine.Advertisements.ShowOptions: carries the caller's result callback.
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }
}
