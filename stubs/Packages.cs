// Stand-in for Unity's UI (Slider, RawImage), TextMeshPro (TextMeshProUGUI) and AI navigation
// (NavMeshAgent) packages: only what src/ uses. There is no navmesh: the agent goes straight.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        float current;

        public float value { get { return current; } set { current = Mathf.Clamp01(value); } }
    }

    public class RawImage : Behaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        Vector3 destination;
        bool hasPath;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath() { hasPath = false; }

        // Goes toward the destination at its speed, facing the way it goes.
        internal override void Tick(float deltaTime)
        {
            if (!enabled || !hasPath || isStopped) return;
            var way = destination - transform.position;
            way.y = 0f;
            float step = speed * deltaTime;
            if (way.magnitude <= step) {
                transform.position += way;
                hasPath = false;
                return;
            }
            transform.rotation = Quaternion.LookRotation(way);
            transform.position += way * (step / way.magnitude);
        }
    }
}
