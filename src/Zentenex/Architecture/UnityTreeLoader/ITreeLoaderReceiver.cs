using System.Collections;

namespace Zentenex.Architecture.UnityTreeLoader
{
    /// <summary>
    /// A MonoBehaviour loaded by the TreeLoader: groups load in ascending order, and the receivers
    /// of one group run their Loading routines side by side.
    /// </summary>
    public interface ITreeLoaderReceiver
    {
        int GetGroup();

        IEnumerator Loading();
    }
}
