using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the six-movement amplitude test. Each state records per side the largest angle reached
/// (m_AR, m_AL) and the angle at which pain was marked (micAngle_AR, micAngle_AL). State indexes 0
/// to 5 match the branches in UpdateAmplitude and the rows of m_panel_result.
/// </summary>
public class AmplitudeManager : MonoBehaviour
{
	//Communication
	Amplitude.CommunicationManager m_communicationManager;


    #region parameters

    [Header("HTC")]
    //controller Right
    public ControllerManager m_CR;
    //controller left
    public ControllerManager m_CL;
    //Camera parent
    [SerializeField]
    GameObject m_cam_eye;
    //Camera
    [SerializeField]
    GameObject m_cam_rig;


    [Header("OVR")]
    [SerializeField]
    GameObject m_cam_rig_OVR;
    [SerializeField]
    GameObject m_cam_eye_OVR;
    [SerializeField]
    ControllerManagerOVR m_CR_OVR;
    [SerializeField]
    ControllerManagerOVR m_CL_OVR;


    [Header("User")]
    /*User*/
    //right Shoulder
    [SerializeField]
    Transform m_right_bot_shoulder;
    //left Shoulder
    [SerializeField]
    Transform m_left_bot_shoulder;
    //right Hand
    [SerializeField]
    Transform m_right_bot_forearm;
    //left Hand
    [SerializeField]
    Transform m_left_bot_forearm;


    //current Right Transfrom used
    Transform m_current_right_transform;
    //current Left Transfrom used
    Transform m_current_left_transform;

    //Direction Right Hand
    Vector3 m_VR_start;
    //Direction Left Hand
    Vector3 m_VL_start;

    Vector3 m_VR_end;

    Vector3 m_VL_end;


    //State in the current action
    float m_AR = 0;
    //State in the current action
    float m_AL = 0;

    //State at a specific moment
    float micAngle_AR = 0;
    //State at a specific moment
    float micAngle_AL = 0;


    [Header("Character example")]
    [SerializeField]
    CharacterExample m_char_example;

    [Header("Bot")]
        /*Hand*/
    //right Hand
    [SerializeField]
    Transform m_R_bot_hand;
    //Left Hand
    [SerializeField]
    Transform m_L_bot_hand;
    //Trail right Hand
    [SerializeField]
    TrailRenderer m_R_bot_trail_renderer;
    //Trail left Hand
    [SerializeField]
    TrailRenderer m_L_bot_trail_renderer;
    //Trail right
    [SerializeField]
    TrailRenderer m_R_bot_trail_renderer_2;
    //Trail left
    [SerializeField]
    TrailRenderer m_L_bot_trail_renderer_2;


    [Header("UI")]
    [SerializeField]
    Transform m_panel_result;

    [SerializeField]
    GameObject m_button_Swap;

    [SerializeField]
    //Display Mic sensity
    Text m_label_mic;

    //Start the test 
    public bool m_update = false;
    //Flag for state at a specific moment
    public bool m_inState = false;

    //The index State
    public int m_currentState;

    //End the test
    public bool m_end = false;

    //used for reset the timer
    float m_timer_controller;

    //flag left pain
    bool m_pain_left;
    //flag right pain
    bool m_pain_right;

    [Header("parameters")]

    Tutorial m_tutorial; 
    public bool m_tutorial_ON = false;
    public bool m_maintain_ON = false;

    //last measured angle right
    float currentAngleRight;
    //last measured angle left
    float currentAngleLeft;
	#endregion

	#region Other
	[Header("Other")]
    //Flag for the begin of the test
    public bool m_init = true;
    //Timer before the begin of the test
    public float m_init_timer = 2.0f;

    //Number of Amplitude mesurement
    public int m_nbrStateTotal = 6;
    #endregion

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start ()
    {
		m_tutorial = GetComponent<Tutorial>();

		//communication manager instance
        GameObject communication_manager = GameObject.Find("CommunicationManager");
		//device manager for OculusManager Instance
		GameObject device_Manager = GameObject.Find("VRDeviceManager");

		// Without a communication manager, tutorial and maintain modes are both off. The test then
		// uses click mode and skips the initial wait.
		if (communication_manager == null)
        {
            m_tutorial_ON = false;
            m_maintain_ON = false;
        }
        else
        {
            m_communicationManager = communication_manager.GetComponent<Amplitude.CommunicationManager>();
            m_tutorial_ON = m_communicationManager.GetTutorial();
            m_maintain_ON = m_communicationManager.GetMaintain();
			//set Mic seni value
			m_label_mic.transform.parent.GetComponent<Slider>().value = m_communicationManager.GetMicThreshold();
        }

		// The HTC references are replaced by the OVR ones here, so everything that reads m_CR,
		// m_CL or the camera fields later uses the active rig.
		if (device_Manager != null && VRDeviceManager.GetDeviceName() == "Oculus") /// if the user has choose oculus 
		{
			// swper the rig camera htc by the OVR
			m_cam_rig.SetActive(false);
			m_cam_rig_OVR.SetActive(true);
			//change the camera
			m_cam_rig = m_cam_rig_OVR;
			m_cam_eye = m_cam_eye_OVR;
			//change the controller manager
			m_CR = m_CR_OVR;
			m_CL = m_CL_OVR;

            //button for swap controller is not needed anymore
            m_button_Swap.SetActive(false);
		}
	}

    /// <summary>
    /// Initialisation of the test
    /// </summary>
    void Initialisation()
    {
        // Counts down only while m_init is set. With the tutorial off, the test starts on the
        // first call whatever the timer holds.
        m_init_timer -= Time.deltaTime;

        if (m_init_timer <= 0 || (!m_tutorial_ON))
        {
            m_char_example.RestartTimer();
            m_tutorial.StartTalking(3);
            m_init = false;

        }

    }


    /// <summary>
    /// Swap controller(for left handed people)
    /// </summary>
    public void SwapControllers()
    {
        // Swaps only through the left manager, passing the right manager's index.
        m_CL.SwapControllersIndex(m_CR.GetIndex(), true);
    }
   

    
    private void LateUpdate()
    { 
        #region Timer
        // The timer keeps falling every frame. Measurement is gated only while it is positive,
        // which after a stop lasts one second.
        m_timer_controller -= Time.deltaTime;
        #endregion


        #region Input
        //T Key
        if (Input.GetKeyDown(KeyCode.T))
        {
            SwapControllers();
        }
     
        #endregion

        //Start the Test when
        if (!m_init && !m_update && !m_CR.m_pressed && !m_CL.m_pressed)
        {
           
            // The test starts only when both controllers are released, so a press still held from
            // before does not start the first measurement.
            m_update = true;
        }

        if (!m_end && m_update)
        {
            // The timer starts at zero, so the first measurement can begin at once. After each
            // stop it blocks input for one second.
            if (m_timer_controller <= 0)
            {
                if (!m_maintain_ON)
                {
                    Mesure();
                }
                else if (m_maintain_ON)
                {
                    MesurePress();
                }
            }
            
           
            
        }
		else if (m_init)
		{
			Initialisation();
		}

	}

    /// <summary>
    /// Manage the first manner of using amplitude 
    /// </summary>
    private void Mesure()
    {
        if (!m_inState)
        {
            //left or right the test beging
            if ((m_CR.m_cliked || m_CL.m_cliked || Input.GetKeyDown(KeyCode.Return)))
            {
                // The early return keeps the same click from also being read as a stop in this
                // frame, now that m_inState is true.
                StartAmplitude();
                return;
            }
            
        }

        if (m_inState)
        {
            //left or right the test ends
            if ((m_CR.m_cliked || m_CL.m_cliked || Input.GetKeyDown(KeyCode.Return)))
            {
                StopAmplitude();
                return;
            }
           
        }

        //during the test
        if (m_inState)
        {
            UpdateAmplitude();
        }

    }

    /// <summary>
    /// Manage the second manner of using amplitude 
    /// </summary>
    private void MesurePress()
    {
        if (!m_inState)
        {
            //left or right the test beging
            if (m_CR.m_pressed || m_CL.m_pressed|| Input.GetKeyDown(KeyCode.Return))
            {
                // Returning here keeps the stop check below from running in the same frame.
                StartAmplitude();
                return;
            }

        }

        // The && binds tighter than ||, so the state stops when both controllers are released or
        // Return is pressed.
        if (m_inState)
        {
            //left and right the test ends
            if ((!m_CR.m_pressed && !m_CL.m_pressed || Input.GetKeyDown(KeyCode.Return)))
            {
                StopAmplitude();
                return;
            }
           
        }

        //during the test
        if (m_inState)
        {
            // Frames where neither controller is held leave the amplitudes unchanged.
            if (m_CR.m_pressed|| m_CL.m_pressed )
            {
                UpdateAmplitude();
            }
           
        }

    }

    /// <summary>
    /// Function used when the test begin(need for the trial)
    /// </summary>
    private void StartAmplitude()
    {
        Debug.Log("Begin, state : " + m_currentState);

        //begin the test
        m_inState = true;
        TrailOn();

        //haptic 
        m_CR.HapticWhitTime();
        m_CL.HapticWhitTime();

        m_pain_left = false;
        m_pain_right = false;


        //selection of shoulder or foream depending on the test
        m_current_right_transform = m_right_bot_shoulder;
        m_current_left_transform = m_left_bot_shoulder;

        // States 4 and 5 follow the forearms. States 0 to 3 follow the shoulders.
        if (m_currentState >= 4)
        {
            //middle up, middle down
            m_current_right_transform = m_right_bot_forearm;
            m_current_left_transform = m_left_bot_forearm;
        }

        //start position
        m_VR_start = m_current_right_transform.forward;
        // The right side is measured along the transform's forward axis and the left side along
        // its up axis. Start and end must use the same axis.
        m_VL_start = m_current_left_transform.up;


    }

    /// <summary>
    /// Function called during the test
    /// </summary>
    private void UpdateAmplitude()
    {
        //updtate the currrent position
        m_VR_end = m_current_right_transform.forward;
        m_VL_end = m_current_left_transform.up; 
      

        //update depending to the current test.Clamp the variation of angle for a variation if possible between 0 and 40
        float current_ar = 0;
        float current_al = 0;
        //direction test
        if (m_currentState == 0)
        {
            //amplitude right hand
            current_ar = Vector3.SignedAngle(m_VR_start, m_VR_end, Vector3.forward);
            //angle of amplitude
            if (current_ar >= -40 && current_ar < 0)
            {
                // Small backward motion up to 40 degrees counts as no amplitude.
                current_ar = 0;
            }
            else if (current_ar < -40)
            {
                // Beyond -40 the angle is unwrapped into 0 to 360. For example, -60 becomes 300.
                current_ar = 180 + (180 + current_ar);
            }
            //variation update
            if (m_AR < current_ar && current_ar - m_AR <= 10)
            {
                // A new maximum is accepted only if it rises by at most 10 degrees in one frame.
                // This rejects jumps such as an unwrap from -41 to 319.
                m_AR = current_ar;
            }
           

            //amplitude left hand
            current_al = Vector3.SignedAngle(m_VL_start, m_VL_end, -Vector3.forward);
            //angle of amplitude
            if (current_al >= -40 && current_al<0)
            {
                current_al = 0;
            }
            else if (current_al < -40)
            {
                current_al = 180 + (180 + current_al);
            }

            if (m_AL < current_al && current_al - m_AL <= 10)
            {
                m_AL = current_al;
            }
        }

        //flexion / extension
        else if (m_currentState == 1)
        {
            //amplitude right hand
            current_ar = Vector3.SignedAngle(m_VR_start, m_VR_end, -Vector3.right);
            //angle of amplitude
            if (current_ar >= -40 && current_ar < 0)
            {
                current_ar = 0;
            }
            else if (current_ar < -40)
            {
                current_ar = 180 + (180 + current_ar);
            }
            //variation update
            if (m_AR < current_ar && current_ar - m_AR <= 10)
            {
                m_AR = current_ar;
            }


            //amplitude left hand
            current_al = Vector3.SignedAngle(m_VL_start, m_VL_end, -Vector3.right);
            //angle of amplitude
            if (current_al >= -40 && current_al < 0)
            {
                current_al = 0;
            }
            else if (current_al < -40)
            {
                current_al = 180 + (180 + current_al);
            }

            if (m_AL < current_al && current_al - m_AL <= 10)
            {
                m_AL = current_al;
            }
		}

        //abduction / adduction
        else if (m_currentState == 2)
        {
            //amplitude right hand
            current_ar = Vector3.SignedAngle(m_VR_start, m_VR_end, Vector3.right);
            //angle of amplitude
            if (current_ar >= -40 && current_ar < 0)
            {
                current_ar = 0;
            }
            else if (current_ar < -40)
            {
                current_ar = 180 + (180 + current_ar);
            }
            //variation update
            if (m_AR < current_ar && current_ar - m_AR <= 10)
            {
                m_AR = current_ar;
            }


            //amplitude left hand
            current_al = Vector3.SignedAngle(m_VL_start, m_VL_end, Vector3.right);
            //angle of amplitude
            if (current_al >= -40 && current_al < 0)
            {
                current_al = 0;
            }
            else if (current_al < -40)
            {
                current_al = 180 + (180 + current_al);
            }

            if (m_AL < current_al && current_al - m_AL <= 10)
            {
                m_AL = current_al;
            }
        }

        //Medial./ Lateral rotation
        else if (m_currentState == 3)
        {
            //amplitude right hand
            current_ar = Vector3.SignedAngle(m_VR_start, m_VR_end, Vector3.up);
            //angle of amplitude
            if (current_ar >= -40 && current_ar < 0)
            {
                current_ar = 0;
            }
            else if (current_ar < -40)
            {
                current_ar = 180 + (180 + current_ar);
            }
            //variation update
            if (m_AR < current_ar && current_ar - m_AR <= 10)
            {
                m_AR = current_ar;
            }


            //amplitude left hand
            current_al = Vector3.SignedAngle(m_VL_start, m_VL_end,- Vector3.up);
            //angle of amplitude
            if (current_al >= -40 && current_al < 0)
            {
                current_al = 0;
            }
            else if (current_al < -40)
            {
                current_al = 180 + (180 + current_al);
            }

            if (m_AL < current_al && current_al - m_AL <= 10)
            {
                m_AL = current_al;
            }
        }

        //middle In / Out
        else if (m_currentState == 4)
        {
            //amplitude right hand
            current_ar = -Vector2.SignedAngle(new Vector2(0, 1), new Vector2(m_VR_end.x, m_VR_end.z));
            //distance
            currentAngleRight = current_ar;
            //angle of amplitude
        	if (current_ar >= -90 && current_ar < 0)
	        {
		        // State 4 measures the forearm heading on the XZ plane against +Z, not against the
		        // start vector. The sign is flipped for the right side only, and the dead zone
		        // here is 90 degrees.
		        current_ar = 0;
	        }
	        else if (current_ar < -90)
	        {
		        // For example, -120 becomes 240.
		        current_ar = 180 + (180 + current_ar);
	        }
	        
            //variation update
            if (m_AR < current_ar)
            {
                // States 4 and 5 have no per-frame step limit, so any larger value replaces the
                // maximum.
                m_AR = current_ar;
            }


            //amplitude left hand
            current_al = Vector2.SignedAngle(new Vector2(0, 1), new Vector2(m_VL_end.x, m_VL_end.z));
            currentAngleLeft = current_al;

            //angle of amplitude
        	if (current_al >= -90 && current_al < 0)
	        {
		        current_al = 0;
	        }
	        else if (current_al < -90)
	        {
		        current_al = 180 + (180 + current_al);
	        }
	        
            if (m_AL < current_al)
            {
                m_AL = current_al;
            }
            Debug.Log("Right :" + current_ar + "(" + m_AR + ")"+"Left :" + current_al + "(" + m_AL + ")");
		}

        //middle up / middle down
        else if (m_currentState == 5)
        {
            // State 5 also ignores the start vectors. They are overwritten every frame, and here
            // the sign is flipped for the left side only.
            m_VR_start = Vector3.forward;

            //amplitude right hand
            current_ar = Vector2.SignedAngle(new Vector2(0, 1), new Vector2(m_VR_end.x, m_VR_end.z));
          
            //angle of amplitude
            if (current_ar >= -90 && current_ar < 0)
            {
                current_ar = 0;
            }
            else if (current_ar < -90)
            {
                current_ar = 180 + (180 + current_ar);
            }
            //variation update
            if (m_AR < current_ar)
            {
                m_AR = current_ar;
            }

            m_VL_start = Vector3.forward;

            //amplitude left hand
            current_al = -Vector2.SignedAngle(new Vector2(0,1), new Vector2(m_VL_end.x,m_VL_end.z));

            //angle of amplitude
            if (current_al >= -90 && current_al < 0)
            {
                current_al = 0;
            }
            else if (current_al < -90)
            {
                current_al = 180 + (180 + current_al);
            }

            if (m_AL < current_al)
            {
                m_AL = current_al;
            }
            Debug.Log("Right :" + current_ar + "(" + m_AR + ")" + "Left :" + current_al + "(" + m_AL + ")");
        }


        //right Mic select 
        if (m_CR.GetPadPressDown() || Input.GetKeyDown(KeyCode.JoystickButton0))
        {
            // Pain can be marked once per side per state, and only after some amplitude has been
            // recorded. JoystickButton0 marks both sides in the same frame.
            if (!m_pain_right && m_AR > 0.0f)
            {
                // The second trail starts drawing from the pain point. The first trail is detached
                // so it stops following and stays where it was. TrailOff reattaches it.
                m_CR.m_trailRenderer_2.enabled = true;
                m_CR.m_trailRenderer_2.Clear();

                //detache renderer from controller
                m_CR.m_trailRenderer.transform.parent = null;


                m_R_bot_trail_renderer_2.enabled = true;
                m_R_bot_trail_renderer_2.Clear();

                //detache renderer from hand
                m_R_bot_trail_renderer.transform.parent = null;

                //add the current amplitude to the max value
                micAngle_AR = m_AR;

                m_pain_right = true;
            }
        }

		//left Mic select 
		if (m_CL.GetPadPressDown() || Input.GetKeyDown(KeyCode.JoystickButton0))
		{
			if (!m_pain_left && m_AL > 0.0f)
			{
				m_CL.m_trailRenderer_2.enabled = true;
				m_CL.m_trailRenderer_2.Clear();

				//detache renderer from controller
				m_CL.m_trailRenderer.transform.parent = null;


				m_L_bot_trail_renderer_2.enabled = true;
				m_L_bot_trail_renderer_2.Clear();

				//detache renderer from hand
				m_L_bot_trail_renderer.transform.parent = null;

                //add the current amplitude to the max value
				micAngle_AL = m_AL;

                m_pain_left = true;
            }
        }
    }

    /// <summary>
	/// Function called at the end of the test
	/// </summary>
    private void StopAmplitude()
    {
        //stop the test
        TrailOff();

        //haptic
        m_CR.HapticWhitTime();
        m_CL.HapticWhitTime();

        //get back the start angle if the user stays in neutral position.
        if (m_VR_end == Vector3.zero && m_VR_start == Vector3.zero)
            m_AR = 0;

        // Each side's maximum is reset only when both its start and end vectors are zero.
        if (m_VL_end == Vector3.zero && m_VL_start == Vector3.zero)
            m_AL = 0;

        //get the optimal amplitude
        if (micAngle_AR > m_AR)
            micAngle_AR = m_AR;

        // The pain angle is capped at the maximum. For example, a pain mark of 50 with a final
        // maximum of 45 is shown as 45.
        if (micAngle_AL > m_AL)
            micAngle_AL = m_AL;
       
        //text activations
        AssignAndDisplayAmplitudes();

      

        //restart of character
        m_char_example.RestartTimer();

        // The results were written to the panel row for m_currentState before the increment below,
        // so this order must be kept.
        Debug.Log("Finish, state : " + m_currentState);

        //change the current state
        m_currentState++;

        //ready for the next state
        m_inState = false;


		
		//end of the test
		if (m_currentState >= m_nbrStateTotal)
        {
            // Once m_currentState reaches m_nbrStateTotal, the test stops and Mesure is no longer
            // called.
            m_end = true;
            Debug.Log("End : State : " + m_currentState);
            //start talking at th end of the test
            m_tutorial.StartTalking(5);
        }
        else if (m_currentState == 1)
        {
            m_tutorial.StartTalking(2);
        }
        else if (m_currentState == 4)
        {
            m_tutorial.StartTalking(8);
        }

        //timer reset for the test
        m_timer_controller = 1.0f;

        //reset amplitudes for the next state
        micAngle_AR = 0;
        // All four values are cleared only after they have been displayed. Otherwise the panel
        // would show zeros.
        micAngle_AL = 0;
        m_AR = 0;
        m_AL = 0;

    }


    /// <summary>
	/// Activate Trails for controllers and arms
	/// </summary>
    private void TrailOn()
    {
        m_CR.m_trailRenderer.enabled = true;
        m_CR.m_trailRenderer.Clear();

        m_CL.m_trailRenderer.enabled = true;
        m_CL.m_trailRenderer.Clear();

        m_R_bot_trail_renderer.enabled = true;
        m_R_bot_trail_renderer.Clear();

        m_L_bot_trail_renderer.enabled = true;
        m_L_bot_trail_renderer.Clear();

    }

    /// <summary>
    /// Hide Trails for controllers and arms		
	/// </summary>
	private void TrailOff()
    {
        m_CR.m_trailRenderer.enabled = false;    
        m_CL.m_trailRenderer.enabled = false;
        m_CR.m_trailRenderer_2.enabled = false;
        m_CL.m_trailRenderer_2.enabled = false;

        // Pain marking may have detached these trails, so they are reparented and recentred before
        // the next state turns them on.
        m_CR.m_trailRenderer.transform.parent = m_CR.transform;
        m_CL.m_trailRenderer.transform.parent = m_CL.transform;

        m_CR.m_trailRenderer.transform.localPosition = Vector3.zero;
        m_CL.m_trailRenderer.transform.localPosition = Vector3.zero;

        m_R_bot_trail_renderer.enabled = false;
        m_L_bot_trail_renderer.enabled = false;
        m_R_bot_trail_renderer_2.enabled = false;
        m_L_bot_trail_renderer_2.enabled = false;

        m_R_bot_trail_renderer.transform.parent = m_R_bot_hand;
        m_L_bot_trail_renderer.transform.parent = m_L_bot_hand;


        m_R_bot_trail_renderer.transform.localPosition = Vector3.zero;
        m_L_bot_trail_renderer.transform.localPosition = Vector3.zero;
    }

    /// <summary>
	/// Function used to display the current state
	/// </summary>
    void AssignAndDisplayAmplitudes()
    {
        // Child m_currentState of m_panel_result must exist and contain value_r, value_l,
        // value_r_pain and value_l_pain. Otherwise this throws.
        m_panel_result.GetChild(m_currentState).Find("value_r").GetComponent<Text>().text = m_AR.ToString("0.00");
        m_panel_result.GetChild(m_currentState).Find("value_l").GetComponent<Text>().text = m_AL.ToString("0.00");

        m_panel_result.GetChild(m_currentState).Find("value_r_pain").GetComponent<Text>().text = micAngle_AR.ToString("0.00");
        m_panel_result.GetChild(m_currentState).Find("value_l_pain").GetComponent<Text>().text = micAngle_AL.ToString("0.00");
    }
}
