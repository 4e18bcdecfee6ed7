// Plain stand-in for the engine (UnityEngine): Collision, what OnCollisionEnter is given (the code reads nothing of it).
namespace UnityEngine
{
    public class Collision
    {
    }
}
