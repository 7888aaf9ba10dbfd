// Small working replacement for iTween (Hash, ShakePosition) and LeanTween's LTDescr (type only).
using System.Collections;
using UnityEngine;

// Added to the shaken object: moves it by random offsets within the amount each frame for the given time
// (simulated), then puts it back exactly and removes itself.
public class iTween : MonoBehaviour
{
    Vector3 amount, startPosition, startLocalPosition;
    float time, elapsed;
    bool done;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Vector3 amount = Vector3.zero;
        if (args.Contains("x")) amount.x = System.Convert.ToSingle(args["x"]);
        if (args.Contains("y")) amount.y = System.Convert.ToSingle(args["y"]);
        var shake = target.GetComponent<iTween>();
        if (shake == null || shake.done)
        {
            shake = target.AddComponent<iTween>();
            shake.startPosition = target.transform.position;
            shake.startLocalPosition = target.transform.localPosition;
        }
        shake.amount = amount;
        shake.time = args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        shake.elapsed = 0;
    }

    void Update()
    {
        if (done) return;
        elapsed += Time.deltaTime;
        if (elapsed >= time)
        {
            Finish();
            return;
        }
        transform.position = startPosition + new Vector3(Random.Range(-amount.x, amount.x),
            Random.Range(-amount.y, amount.y), Random.Range(-amount.z, amount.z));
    }

    // Deactivated or destroyed mid-shake: put back too.
    void OnDisable() { Finish(); }

    void Finish()
    {
        if (done) return;
        done = true;
        transform.localPosition = startLocalPosition;
        Destroy(this);
    }
}

public class LTDescr { }
