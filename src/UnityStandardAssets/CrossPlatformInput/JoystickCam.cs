using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace UnityStandardAssets.CrossPlatformInput
{
	/// <summary>
	/// Drives the two camera axes from a floating stick and turns the Player-tagged object and aim
	/// toward the stick's yaw while it is held.
	/// </summary>
	public class JoystickCam : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		public enum AxisOption
		{
			// Options for which axes to use
			Both, // Use both
			OnlyHorizontal, // Only horizontal
			OnlyVertical // Only vertical
		}

		public int MovementRange = 100;
		public AxisOption axesToUse = AxisOption.Both;
		public string horizontalAxisName = "HorizontalCam"; // The name given to the horizontal axis for the cross platform input

        public string verticalAxisName = "VerticalCam"; // The name given to the vertical axis for the cross platform input

        [Range(10f, 200f)]
        public float rotationSensitivity = 10f;
        public Transform aim;
        public Transform spineDirection;

        public RectTransform shootButton;
        public Vector3 shootScale;

        public float alphaDefault;
        public float alphaActive;

		/// <summary>
		/// Reset to the touch point on every press, so all offsets are measured from where the
		/// finger landed.
		/// </summary>
		Vector3 m_StartPos;    // The starting poss of the joystick
		bool m_UseX; // Toggle for using the x axis
		bool m_UseY; // Toggle for using the Y axis
		CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis; // Reference to the joystick in the cross platform input
		CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis; // Reference to the joystick in the cross platform input

        Vector3 m_DefaultPos;

        private Transform cameraTransform;
        private Transform cowTransform;

        Rigidbody rigid;
        Vector3 gap;
        bool trig;
        bool isFarm;
        private float walkSpeed = 3f;

        Vector3 movement;
        private float heading;

        Joystick movementScript;

        Transform joystick;

        Color defaultColor;

		/// <summary>
		/// Axes are registered here and removed in OnDisable, so each enable/disable pair registers
		/// and releases them once.
		/// </summary>
		void OnEnable()
		{
			CreateVirtualAxes();
		}


        
        /// <summary>
        /// Needs a first child with an Image, plus Player-tagged and MainCamera-tagged objects in
        /// the scene. The Player object needs a Rigidbody and an Animator.
        /// </summary>
        void Start()
		{
			// find child joystick
			joystick = transform.GetChild(0);
            defaultColor = joystick.GetComponent<Image>().color;
            defaultColor.a = alphaDefault;
            joystick.GetComponent<Image>().color = defaultColor;



            m_DefaultPos = joystick.position;
            m_StartPos = transform.position;

            cameraTransform = GameObject.FindGameObjectWithTag("MainCamera").transform;
            cowTransform = GameObject.FindGameObjectWithTag("Player").transform;
            rigid = cowTransform.gameObject.GetComponent<Rigidbody>();
            gap = cowTransform.position - cameraTransform.position; //저장
            trig = false;//카메라 방향 움직임 활성화 
            isFarm = true;//처음엔 농사꾼 모드로 설정

            movementScript = FindObjectOfType(typeof(Joystick)) as Joystick;
        }

        void FixedUpdate()
        {
            // Both axes are negated before Atan2. Dragging straight up gives Atan2(0, -1) = π, a
            // yaw of 180°.
            float horizontal = -CrossPlatformInputManager.GetAxis("HorizontalCam");
            float vertical = -CrossPlatformInputManager.GetAxis("VerticalCam");
            heading = Mathf.Atan2(horizontal, vertical);

            // How far the stick is pushed, in any direction.
            double difference = System.Math.Sqrt(horizontal * horizontal + vertical * vertical);

            if (trig && difference > 0.15f)
            {
                // In FixedUpdate, deltaTime is the fixed step. At 0.02 s with sensitivity 10, each
                // step closes 20% of the remaining angle.
                cowTransform.rotation = Quaternion.Lerp(cowTransform.rotation, Quaternion.Euler(0, heading * Mathf.Rad2Deg, 0), Time.deltaTime * rotationSensitivity);
                // Aim copies the character's rotation so both face the same way.
                aim.rotation = cowTransform.rotation;
            }
            
        }

		/// <summary>
		/// Gives (value - start) / MovementRange per axis. With range 100, a knob 50 px right and
		/// 100 px up gives horizontal 0.5 and vertical 1.
		/// </summary>
		void UpdateVirtualAxes(Vector3 value)
		{
            Vector3 MoveVecor = m_StartPos - value;
            MoveVecor.y = -MoveVecor.y;
			MoveVecor /= MovementRange;

			if (m_UseX)
			{
				m_HorizontalVirtualAxis.Update(-MoveVecor.x);
			}

			if (m_UseY)
			{
				m_VerticalVirtualAxis.Update(MoveVecor.y);
			}
		}


		void CreateVirtualAxes()
		{
			// set axes to use
			m_UseX = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyHorizontal);
			m_UseY = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyVertical);

			// create new axes based on axes to use
			if (m_UseX)
			{
				m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
				CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
			}
			if (m_UseY)
			{
				m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
				CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);
			}
		}


		public void OnDrag(PointerEventData data)
		{
			Vector3 newPos = Vector3.zero;

			int delta = 0;


            // Not used below.
            float speed = Vector3.Distance(data.position, m_StartPos) / 10;    // Get the drag distance from the start to the drag point

            if (m_UseX)
			{
                // The int cast drops sub-pixel movement.
                delta = (int)(data.position.x - m_StartPos.x);
				newPos.x = delta;
				
			}

			if (m_UseY)
			{
				delta = (int)(data.position.y - m_StartPos.y);
				newPos.y = delta;
			}
            // The clamp keeps the knob within MovementRange of the start. From start, (300, 400)
            // becomes (60, 80) at range 100, so each axis stays within -1..1.
            joystick.position = Vector3.ClampMagnitude(newPos, MovementRange) + m_StartPos;
			UpdateVirtualAxes(joystick.position);
		}

        public void OnPointerUp(PointerEventData data)
        {
            defaultColor.a = alphaDefault;
            joystick.GetComponent<Image>().color = defaultColor;
            // The knob recentres, so both axes fall back to zero.
            joystick.position = m_StartPos;
            UpdateVirtualAxes(joystick.position);
            trig = false;

            movementScript.SetDisengage();
            heading = 0;       
        }

        public void OnPointerDown(PointerEventData data)
        {
            defaultColor.a = alphaActive;
            joystick.GetComponent<Image>().color = defaultColor;
            // The stick recentres under the finger.
            m_StartPos = data.position;
            joystick.transform.position = m_StartPos;
            trig = true;

            movementScript.SetEngaging();
        }






        /// <summary>
        /// Takes BaseEventData so it can be wired to EventTrigger entries. Drives the Animator
        /// "shoot" bool.
        /// </summary>
        public void ShootDown(BaseEventData data)
        {
            shootButton.localScale = shootScale;
            cowTransform.GetComponent<Animator>().SetBool("shoot",true);
        }

        public void ShootUp(BaseEventData data)
        {
            shootButton.localScale = Vector3.one;
            cowTransform.GetComponent<Animator>().SetBool("shoot", false);
        }

		/// <summary>
		/// Uses the flags set in CreateVirtualAxes, so change axesToUse only while disabled.
		/// </summary>
		void OnDisable()
		{
			// remove the joysticks from the cross platform input
			if (m_UseX)
			{
				m_HorizontalVirtualAxis.Remove();
			}
			if (m_UseY)
			{
				m_VerticalVirtualAxis.Remove();
			}
		}
	}
}
