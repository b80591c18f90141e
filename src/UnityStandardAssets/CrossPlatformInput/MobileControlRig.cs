using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


namespace UnityStandardAssets.CrossPlatformInput
{
	/// <summary>
	/// Also runs in the editor, so Start can add an EventSystem to the open scene.
	/// </summary>
	[ExecuteInEditMode]
	public class MobileControlRig : MonoBehaviour
	{
		void OnEnable()
		{
			CheckEnableControlRig();
		}

		// Use this for initialization
		void Start()
		{
			// turn on an eventsystem if there is not one in the scene
			var eventSystem = FindObjectOfType<EventSystem>();
			// Without an EventSystem and input module, the joysticks and buttons get no pointer
			// events.
			if (eventSystem == null)
			{
				var eventObject = new GameObject("EventSystem");
				eventObject.AddComponent<EventSystem>();
				eventObject.AddComponent<StandaloneInputModule>();
			}
		}

		void CheckEnableControlRig()
		{
		}

		void EnableControlRig(bool enabled)
		{
			// enable or disable all children
			foreach (Transform t in transform)
			{
				// Only direct children are toggled.
				t.gameObject.SetActive(enabled);
			}
		}
	}
}
