/*
 * Runs one timed round of launching objects to slice. Start steepens gravity, resets the shared
 * score, shows a ready message and schedules the first launch one second later. Each Update then
 * handles Escape and pointer presses, pins the clock and back button to the left screen edge, and
 * clears expired messages. While mode is "GAME" it also launches objects at random intervals and
 * counts the clock down. The static mode field is read by FollowMouse to decide whether slices
 * score. Gravity saved in Start is put back before either scene change.
 */
using UnityEngine;

public class EggSmasher : MonoBehaviour
{
    /// <summary>
    /// Round length in seconds; the clock counts down from it.
    /// </summary>
    private float gameLength = 60f;
    private static string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

    private float startTime;
			
	public GameObject apple;
	public GameObject clockText;
	
	public GameObject messagebox;
	public GameObject highscores;
	public GameObject replayButton;
	public Camera cam;
	public GameObject clickSound;
	private float nextFruitTime;
	/// <summary>
	/// Static so FollowMouse can read it: "GAME" while launching and scoring, "END" once the clock
	/// reaches zero.
	/// </summary>
	public static string mode  = "GAME";

	private float guiScale = 1;
	private int textScale = 1;
	private Vector3 oldGravity;
	
	private Color[] colors = {Color.red,Color.yellow,Color.green,Color.cyan,Color.magenta};

	public GameObject backButton;
	public GameObject wooshSound;
  
	private float endMessageTime;
	
    /// <summary>
    /// Starts above zero so the first frame, which runs before the clock is computed, does not end
    /// the round.
    /// </summary>
    private int timeLeft=1000;
    private int itemNumber;
    private string[] things = {"Friedegg", "Bacon", "Bird", "Dragon"};

    private int thingNumber;
    public void Start()
    {
	    // Physics.gravity is global and outlives a scene load, so the value found here is restored
	    // when leaving.
	    oldGravity = Physics.gravity;
	    Physics.gravity = new Vector3 (0, -18f, 0);
	    
        mode = "GAME";
        FollowMouse.setScore(0);

        // For example, an 800x480 screen gives 480/240/1 = 2, so GUI units are doubled.
        guiScale=Mathf.Min(Screen.width,Screen.height)/240.0f/textScale;			
        Globals.LoadLanguage();
        startTime=Time.time;
        nextFruitTime=Time.time+1;
	    Message(Globals.T("Get ready!"),1.5f);
	}

    /// <summary>
    /// Shows s until Time.time passes the deadline, when Update blanks it; a later call replaces
    /// both text and deadline.
    /// </summary>
    public void Message(string s, float length)
    {
	    messagebox.GetComponent<TextMesh>().text = s;
	    endMessageTime=Time.time+length;
    }

    public void OnGUI() 
    {
		GUI.matrix = Matrix4x4.Scale(new Vector3(guiScale,guiScale,1));
		// Dividing by guiScale makes the area cover the whole screen after the scale matrix is
		// applied.
		GUILayout.BeginArea(new Rect(0,0,Screen.width/guiScale,Screen.height/guiScale) );
		GUILayout.BeginVertical(); 
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal() ;

		GUILayout.EndHorizontal(); 
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

    public void BackButtonPressed()
    {
	    Physics.gravity = oldGravity;
	    Application.LoadLevel("TitleScreen");
	}


    #region BUTTONS
	private GameObject downObject;
    public void Update()
    {
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
        	BackButtonPressed();
        }
			// Press phase. The first cast goes through the camera for the back button. The second
			// starts at the pointer's world point on the z=0 plane and points toward negative z.
			if (Input.GetButtonDown("Click"))
			{
				// Each press starts afresh: only a button pressed now can act on the release.
				downObject = null;
				Ray ray=cam.ScreenPointToRay(Input.mousePosition);				
				RaycastHit hit=new RaycastHit();		
				if (Physics.Raycast(ray, out hit))
				{
					GameObject main = hit.collider.gameObject;					
					if (main.name=="backButton") 
					{							
						clickSound.GetComponent<AudioSource>().Play()	;	
						main.GetComponent<CustomButton1>().ClickDown();					
					}		
				}
				Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
				pos.z = 0;
				if (Physics.Raycast(pos,-Vector3.forward, out hit))
				{
					Collider coll = hit.collider;
					if (coll)
					{
						GameObject main = coll.gameObject;
						if (main) Debug.Log(">>" + main.name);
						if ((main!=null)&&(main.name == "HighScoresButton"))
						{							
							main.GetComponent<Renderer>().material.color = Color.yellow;							
							clickSound.GetComponent<AudioSource>().Play()	;
							// Remembered so the release acts only if it lands on the same button.
							downObject = main;
						}
						if ((main!=null)&&(main.name == "ReplayButton"))
						{							
							main.GetComponent<Renderer>().material.color = Color.yellow;							
							clickSound.GetComponent<AudioSource>().Play()	;
							downObject = main;
						}
					}
				}			
			}
			if (Input.GetButtonUp("Click"))
			{
				Ray ray=cam.ScreenPointToRay(Input.mousePosition);				
				RaycastHit hit=new RaycastHit();		
				if (Physics.Raycast(ray, out hit))
				{
					GameObject main = hit.collider.gameObject;					
					if (main.name=="backButton") 
					{							
						main.GetComponent<CustomButton1>().ClickUp();	
						BackButtonPressed();
						// Returning skips the rest of Update because the title scene is loading.
						return;					
					}		
				}
				Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
				pos.z = 0;
				if (Physics.Raycast(pos,-Vector3.forward, out hit))
				{
					Collider coll = hit.collider;
					if (coll)
					{
						GameObject main = coll.gameObject;						
						// Any highlighted button goes back to white whenever the release cast hits
						// a collider, even if that collider is a different object.
						if (downObject!=null) downObject.GetComponent<Renderer>().material.color = Color.white;
						if (main==downObject)
						{
							if ((main!=null)&&(main.name == "HighScoresButton"))
							{	
								Debug.Log("showHighScores");
							}
							if ((main!=null)&&(main.name == "ReplayButton"))
							{							
								Debug.Log("replay");
								FollowMouse.setScore(0);
								// The new round keeps the gravity it finds as the one to restore.
								Physics.gravity = oldGravity;
								Application.LoadLevel("scene1");
							}
						}
					}
				}			
			}

		Vector3 pp = clockText.transform.parent.position;
		// Pins the clock's parent to the left edge: a 1600x900 screen gives x = -16000/900 ≈
		// -17.8.
		pp.x = -Screen.width*10.0f/Screen.height;
		clockText.transform.parent.position = pp;
		
		// Keeps the back button 1.5 units to the right of the clock.
		backButton.transform.position = new Vector3(1.5f+pp.x,backButton.transform.position.y,backButton.transform.position.z);
		
		if (Time.time>endMessageTime)
	 		messagebox.GetComponent<TextMesh>().text = string.Empty;
		    
		if  ((mode =="GAME") && (Time.time>nextFruitTime))
		{
		    itemNumber++;
            // The upper bound shrinks as time runs out, so launches come faster: with 60 s left it
            // is 0.5+1.5 = 2.0 s, and with 0 s left it is 0.5 s.
            nextFruitTime=Time.time+Random.Range(0.1f,0.5f+1.5f*(timeLeft/60.0f));
            float xx =Random.Range(-8f,8f);
            // Spawns below the view at a random x between -8 and 8, then is pushed up, sideways
            // and spun.
            GameObject ap =Instantiate(apple,new Vector3(xx,-10,-10),Quaternion.identity);
            
            ap.GetComponent<Rigidbody>().AddForce(Vector3.up*1200);
            ap.GetComponent<Rigidbody>().AddForce(Vector3.right*Random.Range(-1f,1f)*250);
            
            ap.GetComponent<Rigidbody>().AddTorque(Random.Range(-500f,500f),Random.Range(-500f,500f),Random.Range(-500f,500f));
            
            ap.GetComponent<Renderer>().material.color = colors[Random.Range(0,4)];
            eggprops ep = ap.GetComponent("eggprops") as eggprops;
            ep.type = things[thingNumber];
            // The later checks override the earlier ones. That gives r<0.125 Dragon (12.5%), up to
            // 0.25 Bird (12.5%), up to 0.5 Bacon (25%) and otherwise Friedegg (50%).
            float r = Random.Range(0.0f,1.0f);
 		    ep.type="Friedegg";
 		    if (r<0.5)
 		    	ep.type="Bacon";
 		    if (r<0.25)
    		    ep.type="Bird";
    		if (r<0.125)
    		    ep.type="Dragon";
    		
    		// itemNumber is already incremented, so the first three launches are always Friedegg.
    		if (itemNumber<4) ep.type = "Friedegg";
    		
    		// FollowMouse.CheckHit only slices objects named "Sphere" or "Apple".
    		ap.name = "Apple";
    		if (ep.type=="Dragon") {
    		    ap.transform.localScale =ap.transform.localScale*1.5f;
    		    ap.GetComponent<Renderer>().material.color = Color.yellow;
    		}
    		if (ep.type=="Friedegg") {
    		    ap.GetComponent<Renderer>().material.color = Color.white;
    		}
    		if (ep.type=="Bacon") {
    		    ap.GetComponent<Renderer>().material.color = Color.red;
    		}
    		if (ep.type=="Bird") {
    		    ap.transform.localScale =ap.transform.localScale*0.8f;
    		    ap.GetComponent<Renderer>().material.color = Color.cyan;
    		}
    		
		    thingNumber ++;
		    thingNumber = thingNumber % things.Length;
		    
		    wooshSound.GetComponent<AudioSource>().Play();
		}
		
		if (timeLeft<=0)
		{
			// Setting END stops further launches and stops slices from adding to the score.
			mode="END";
      	  Message(Globals.T("Time up!"),2.0f);
			backButton.SetActive(true);
		}
		else
		{
			// Whole seconds left: 12.3 s into the round gives floor(60 - 12.3) = 47.
			timeLeft = (int)Mathf.Floor(gameLength+startTime-Time.time);
			// Pads single digits, so 7 shows as "0:07".
			if (timeLeft<10)
        	    clockText.GetComponent<TextMesh>().text="0:0"+timeLeft;
        	else
        	    clockText.GetComponent<TextMesh>().text="0:"+timeLeft;
        }
        
	}

    #endregion
}
