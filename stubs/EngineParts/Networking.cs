// Stand-in for UnityEngine.Networking (the code only imports the namespace), not the real engine.
namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}
