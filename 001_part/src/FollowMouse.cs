/*
 * Moves this object to the pointer while the click button is held and slices launched objects it
 * sweeps through. Each held frame samples ten points between the previous and current positions
 * and passes each one to CheckHit. CheckHit tracks which object the blade is inside. When the
 * blade leaves that object, CheckHit replaces it with two flying halves plus a creature or food
 * piece and adds its points. The static score is shared with EggSmasher, which resets it and whose
 * mode gates scoring.
 */
using UnityEngine;

public class FollowMouse : MonoBehaviour
{
    public Camera cam;
    private float lastTime;
    private Vector3 lastPos;
    public GameObject hemisphere;
    public GameObject scoretext;
    public GameObject hummingbird;
    public GameObject dragon;
    public GameObject friedegg;
    public GameObject bacon;
    public GameObject axeSound;
    public GameObject wooshSound;
    private float nextWoosh;
    /// <summary>
    /// Static so it survives across instances; EggSmasher sets it back to 0 at round start and on
    /// replay.
    /// </summary>
    static private int score;
    /// <summary>
    /// The shape under the previous sample; inPos holds where the blade entered it, and the two
    /// together give the cut direction.
    /// </summary>
    private GameObject lastShape;
    private Vector3 inPos;
    private int n;
    private int sliceCount = 0;

    public void Start()
    {
        nextWoosh=Time.time;
    }

    public static int  getScore()
    {		
	    return score;
    }

    public static void  setScore(int x)
    {
	    score=x;
    }
    
    bool mouseDown = false;
    
    public void Update()
    {		    
	    Vector3 pp = scoretext.transform.parent.position;
	    // Pins the score's parent to the right edge, mirroring the clock on the left.
	    pp.x = Screen.width*10.0f/Screen.height;
	    scoretext.transform.parent.position = pp;
        if (Input.GetButtonDown("Click")) mouseDown = true;
        if (Input.GetButtonUp("Click")) mouseDown = false;
        if (mouseDown)
        {
		    Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
	    	pos.z=0;
		    
	    	transform.position=pos;
		    // A z of 100 marks a released button, so the first frame of a new stroke does not
		    // interpolate from where the last stroke ended.
		    if (lastPos.z!=100)
		    {
			    n=10;
			    for (int k=1;k<=n;k++)
			    {
				    // With k=1 the point is one tenth of the way from lastPos to pos; at k=10 it
				    // is pos. Fast strokes therefore still hit objects between frames.
				    Vector3 p = pos*k/n+lastPos*(n-k)/n;
				    CheckHit(p);
			    }
			    float dt = Time.time-lastTime;
			    // Squared distance over time: moving 0.5 units in 0.002 s gives 0.25/0.002 = 125,
			    // which plays the sound, at most once per 0.5 s.
			    if ((Mathf.Abs((lastPos-pos).sqrMagnitude/dt)>100)&&(nextWoosh<Time.time))
			    {
				    wooshSound.GetComponent<AudioSource>().Play();	
				    nextWoosh=Time.time+0.5f;
				}
		    }
		    lastTime=Time.time;
	    	lastPos=pos;
        }
        else
        {
		    // Pushes the blade out of view and sets the stroke-ended marker.
		    transform.position=new Vector3(lastPos.x,lastPos.y,-100);
		    lastPos = new Vector3(lastPos.x,lastPos.y,100);
	    }
    				    
    }
    
    public void CheckHit(Vector3 pos)
    {
	    GameObject thisShape=null;
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(pos,-Vector3.forward, out hit))
        {
    	    Rigidbody rigidbody = hit.rigidbody;
        	if (rigidbody)
        	{        		
        		GameObject main = rigidbody.gameObject;        		
	        	if (main)
	        		if ((main.name=="Sphere") || (main.name=="Apple"))
    		        {	
				    	thisShape = main;
				    	// The entry point is recorded only on the first sample inside a new shape.
				    	if (thisShape!=lastShape) inPos = pos;
		    		}
        	}
        }
        
        // A slice happens when the blade was inside a shape and is now outside it or in another
        // one. Entry (0,0) and exit (1,1) give a 45° cut.
        if ((lastShape)&&(thisShape!=lastShape)) 
        {
		    float angle = Mathf.Atan2(pos.y-inPos.y,pos.x-inPos.x)*180/Mathf.PI;
    		GameObject main = lastShape;
        	eggprops ep = main.GetComponent("eggprops") as eggprops;
        	
        	string type = ep.type;
        	Debug.Log(type);
        	
        	// Colour, position and velocity are copied before Destroy so the pieces inherit them.
        	Color c = main.GetComponent<Renderer>().material.color;
			Vector3 ss = main.transform.position;
			Vector3 vv = main.GetComponent<Rigidbody>().velocity;
        	Destroy(main);

	        Quaternion qB = Quaternion.Euler (90-angle, 90, 90);
	        GameObject obj1 = Instantiate(hemisphere, ss, qB);
			obj1.transform.localScale = new Vector3(1,1,1)*2;

	        Quaternion qB2 = Quaternion.Euler (-90+angle, -90, 90);
	        GameObject obj2 = Instantiate(hemisphere, ss, qB2);
			obj2.transform.localScale = new Vector3(1,1,1)*2;

	        obj1.GetComponent<Rigidbody>().velocity = vv*0.5f;
	        obj2.GetComponent<Rigidbody>().velocity = vv*0.5f;
	        
			float rad = angle*Mathf.PI/180;
			Vector3 v1 = new Vector3(Mathf.Cos(rad),Mathf.Sin(rad),0);
			// v2 is perpendicular to the cut direction v1. The halves are pushed apart along v2
			// and spun about v1.
			Vector3 v2 = new Vector3(Mathf.Sin(rad),-Mathf.Cos(rad),0);
	        
	        obj1.GetComponent<Rigidbody>().AddForce(v2*200);
	        obj2.GetComponent<Rigidbody>().AddForce(v2*(-200));
	        
	        obj1.GetComponent<Rigidbody>().AddTorque(v1*100);
	        obj2.GetComponent<Rigidbody>().AddTorque(v1*(-50));
	        
	        obj1.GetComponent<Renderer>().material.color = c;
	        obj2.GetComponent<Renderer>().material.color = c;

	        int q = Random.Range(-90,90);
	        GameObject bird=null;
	        
	        // sliceCount and n are counted but not used for scoring here.
	        sliceCount++;
	        // Default point value, replaced below for each known type: Bird 100, Dragon 500,
	        // Friedegg 10, Bacon 20.
	        int pt=1;
	        int per = 4;
	        int n = sliceCount%per;
	        

	        if (type=="Bird")
	        {
		        bird =Instantiate(hummingbird, ss, Quaternion.Euler (0, q, 0));
		        pt=100;
	        }
	        if (type=="Dragon")
	        {	   
	        	pt=500;     
	        	obj1.transform.localScale = obj1.transform.localScale*1.5f;
	        	obj2.transform.localScale = obj2.transform.localScale*1.5f;
		        bird =Instantiate(dragon, ss, Quaternion.Euler (0, q+180, 0));
		    }
	        if (type=="Friedegg")
	        {
	        	pt=10;
		        bird =Instantiate(friedegg, ss, Quaternion.Euler (0, 0, 0));
		        bird.GetComponent<Rigidbody>().velocity = vv*0.5f;
		    }
	        if (type=="Bacon")
	        {
	        	pt=20;
		        bird =Instantiate(bacon, ss, Quaternion.Euler (0, 0, 0));
		        bird.GetComponent<Rigidbody>().velocity = vv*0.5f;
		    }
		    
		    // Sideways drift is 3·sin(q). Creatures get a constant upward force of 3, while food
		    // pieces get -20 so they drop.
		    float s = Mathf.Sin(q*Mathf.PI/180)*3;
			Vector3 force = bird.GetComponent<ConstantForce>().force;
			force.x = s;
			force.y = 3;
			
			if ((type=="Bacon") || (type=="Friedegg"))
			    force.y = -20;
			bird.GetComponent<ConstantForce>().force = force;
			
	        axeSound.GetComponent<AudioSource>().Play();	
        	// Points count only while the round is running, but the text is refreshed either way.
        	if (EggSmasher.mode=="GAME")
        	score+=pt;
        	scoretext.GetComponent<TextMesh>().text=score.ToString();
        	
        	// Shows the points briefly through the EggSmasher on the same camera, if there is one.
        	EggSmasher es = cam.GetComponent(typeof(EggSmasher)) as EggSmasher;
        	if (es!=null)
        	es.Message("+"+pt,0.25f);
    	}
        // Remembered so the next sample can tell when the blade leaves this shape.
        lastShape = thisShape;
    }
}
