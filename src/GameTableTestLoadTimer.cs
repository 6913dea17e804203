/*
 * Measures how long the GameTable scene takes to load additively, logs the time once, then removes
 * itself.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class GameTableTestLoadTimer : MonoBehaviour
{
    public bool Paused;

    private AsyncOperation _loaderScene;
    private Stopwatch _timer;

    void Start()
    {
    }

    void Update()
    {
        // Runs only on the first frame: the null operation triggers both the stopwatch start and
        // the load.
        if (_loaderScene == null)
        {
            _timer = new Stopwatch();
            _timer.Start();

            _loaderScene = SceneManager.LoadSceneAsync("GameTable", LoadSceneMode.Additive);
        }

        if (_loaderScene.isDone)
        {
            _timer.Stop();

            Debug.LogError("GameTable scene loaded:" + _timer.ElapsedMilliseconds + " ms");
            Destroy(gameObject);
        }
    }
}
