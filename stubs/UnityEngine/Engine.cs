// Stand-in for the Unity engine: the frame loop that the host steps.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<(GameObject target, float time)> destroys = new();

        /// <summary>
        /// One frame over the active objects under roots, in Unity's order: Start, physics, Update,
        /// coroutines, timed Destroys.
        /// </summary>
        public static void Step(GameObject[] roots, float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var behaviours = All<MonoBehaviour>(roots);
            var waiting = behaviours.SelectMany(b => b.coroutines.Select(c => (b, c))).ToArray();

            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }

            // Physics runs once per frame with the frame's deltaTime, where Unity runs it on its
            // own fixed timestep.
            Physics(roots, deltaTime);

            foreach (var behaviour in All<MonoBehaviour>(roots))
            {
                Send(behaviour, "Update");
            }

            foreach (var (behaviour, coroutine) in waiting)
            {
                // A coroutine of an inactive object is skipped but kept, so it resumes when the
                // object is active again; Unity stops it instead.
                if (behaviour.gameObject.activeInHierarchy && behaviour.coroutines.Contains(coroutine) && !coroutine.Step(deltaTime))
                    behaviour.coroutines.Remove(coroutine);
            }

            for (int i = destroys.Count - 1; i >= 0; i--)
            {
                var (target, time) = destroys[i];
                destroys[i] = (target, time - deltaTime);
                if (time - deltaTime > 0)
                    continue;
                destroys.RemoveAt(i);
                // A timed Destroy only deactivates and unparents the object, where Unity destroys
                // it.
                target.SetActive(false);
                target.transform.parent = null;
            }
        }

        private static T[] All<T>(GameObject[] roots)
            => roots.SelectMany(root => root.transform.GetComponentsInChildren<T>()).ToArray();

        /// <summary>
        /// Calls a message by name, private or public, on each script of the object.
        /// </summary>
        private static void Send(Component target, string message, params object[] arguments)
        {
            foreach (var behaviour in target.gameObject.components.OfType<MonoBehaviour>())
            {
                behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(behaviour, arguments);
            }
        }

        /// <summary>
        /// Moves each body, stopped by solid boxes, then sends trigger messages to both sides.
        /// </summary>
        private static void Physics(GameObject[] roots, float deltaTime)
        {
            var colliders = All<Collider2D>(roots);
            var solids = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToArray();
            foreach (var body in All<Rigidbody2D>(roots))
            {
                var acceleration = Vector2.up * (-9.81f * body.gravityScale) + body.force * (1 / body.mass);
                body.velocity = (body.velocity + acceleration * deltaTime) * (1 / (1 + body.drag * deltaTime));
                body.force = Vector2.zero;

                var boxes = colliders.Where(c => c.attachedRigidbody == body).ToArray();
                bool Moved(Vector3 step)
                {
                    body.transform.position += step;
                    if (!boxes.Any(box => solids.Any(box.Overlaps)))
                        return true;
                    body.transform.position -= step;
                    return false;
                }
                if (!Moved(new Vector3(body.velocity.x * deltaTime, 0, 0)))
                    body.velocity.x = 0;
                if (!Moved(new Vector3(0, body.velocity.y * deltaTime, 0)))
                    body.velocity.y = 0;
            }

            foreach (var trigger in colliders.Where(c => c.isTrigger))
            {
                var inside = colliders.Where(c => c != trigger && c.attachedRigidbody != null && trigger.Overlaps(c)).ToArray();
                foreach (var other in inside)
                {
                    // No OnTriggerExit2D is ever sent, unlike Unity.
                    var message = trigger.touching.Contains(other) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    Send(trigger, message, other);
                    Send(other, message, trigger);
                }
                trigger.touching.Clear();
                trigger.touching.UnionWith(inside);
            }
        }
    }
}
