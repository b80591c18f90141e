// Stand-ins for the third-party scripts the game imports: EZCameraShake's CameraShaker, the Standard
// Assets FollowTarget, CrossPlatformInputManager and move Joystick, the FadeObstructionsManager asset,
// and anchors for the imported asset namespaces MeshBaker(.Behaviours) and PathCreation.
// They keep the values they are given; there is no camera, rendering or device input.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        // How many shakes were asked for.
        public int shakeCount;

        void Awake()
        {
            Instance = this;
        }

        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            shakeCount++;
        }
    }
}

namespace UnityStandardAssets.Utility
{
    // The camera's follow script; with no camera drawn, its zoom does nothing.
    public class FollowTarget : MonoBehaviour
    {
        public void CameraZoomIn()
        {
        }

        public void CameraZoomOut()
        {
        }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        public class VirtualAxis
        {
            float value;

            public VirtualAxis(string name)
            {
                this.name = name;
            }

            public string name { get; private set; }

            public float GetValue
            {
                get { return value; }
            }

            public void Update(float value)
            {
                this.value = value;
            }

            public void Remove()
            {
                // Only this axis: a rejected duplicate must not take the registered one away.
                if (axes.TryGetValue(name, out VirtualAxis registered) && registered == this)
                {
                    axes.Remove(name);
                }
            }
        }

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            if (axes.ContainsKey(axis.name))
            {
                Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
                return;
            }
            axes.Add(axis.name, axis);
        }

        // An unregistered axis reads 0.
        public static float GetAxis(string name)
        {
            return axes.TryGetValue(name, out VirtualAxis axis) ? axis.GetValue : 0f;
        }

        internal static void ResetState()
        {
            axes.Clear();
        }
    }

    // The Standard Assets move stick as the game modified it: JoystickCam marks it engaged while the
    // aim stick is held. There is no device input, and nothing reads the mark.
    public class Joystick : MonoBehaviour
    {
        public void SetEngaging()
        {
        }

        public void SetDisengage()
        {
        }
    }
}

public class FadeObstructionsManager : MonoBehaviour
{
    public static FadeObstructionsManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    // Nothing is drawn, so no obstruction is ever faded and there is nothing to keep visible.
    public void RegisterShouldBeVisible(GameObject target)
    {
    }
}

namespace MeshBaker.Behaviours
{
    internal sealed class NamespaceAnchor
    {
    }
}

namespace PathCreation
{
    internal sealed class NamespaceAnchor
    {
    }
}
