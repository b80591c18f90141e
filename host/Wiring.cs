using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // One persistent onClick call of a button, as a scene file holds it: the component and method it names
    // and the arguments it passes. Build.OnClick adds it; typed lines find the buttons wired to a method by it.
    public class Wiring : MonoBehaviour
    {
        public Button button;
        public Component target;
        public string method;
        public object[] args;

        public void Call()
        {
            target.GetType().GetMethods().First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
        }
    }
}
