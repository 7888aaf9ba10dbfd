/*
 * Counts whole seconds of play in one shared instance, which the static methods reach after Awake
 * has set it: StartTimer resets the count to zero, PauseTimer and ContinueTimer toggle counting,
 * and GetTime reads it, while Update adds the elapsed frame time.
 */
using UnityEngine;

/// <summary>
/// Gets the current game time.
/// </summary>
public class GameTime : MonoBehaviour
{
    public static GameTime Instance;

    private float timer;
    private int CountTime;

    private bool isCount;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isCount)
        {
            timer += Time.deltaTime;
            if (timer >= 1f)
            {
                // The remainder is dropped rather than carried, so a frame ending at 1.03 seconds
                // restarts the next second from zero.
                timer = 0;
                CountTime++;
            }
        }
    }        

    public static void StartTimer()
    {
        Instance.timer = 0;
        Instance.CountTime = 0;
        Instance.isCount = true;
    }

    public static void PauseTimer()
    {
        Instance.isCount = false;
    }

    public static void ContinueTimer()
    {
        Instance.isCount = true;
    }

    public static int GetTime()
    {
        Debug.Log("Game Time: " + Instance.CountTime);
        return Instance.CountTime;
    }
}
