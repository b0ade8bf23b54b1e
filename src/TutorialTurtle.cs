using UnityEngine;
using System.Collections;

/// <summary>
/// The tutorial's turtle: 8 is a loose turtle, 9 a stacked one, and 11 is dead.
/// </summary>
public class TutorialTurtle : MonoBehaviour
{
	//connect nodes used for counting balance are assigned here
	public GameObject connectup, connectdown;
	
	public Sprite aliveface, deadface;
	
	//turtle child object holder for the face
	public GameObject face;
	
	//position used for the stack height
	private float yposition;
	//set once the turtle has connected to the stack
	private bool tower;
	
	//playing a pop noise when turtles connect
	private SoundManager soundman;
	//the tutorial manager reference
	private TutorialManager tutmanage;
	
	void Start ()
	{
		tutmanage = Camera.main.gameObject.GetComponent<TutorialManager>( );
		soundman = tutmanage.sound.GetComponent<SoundManager>( );
		
		//connect nodes null as not assigned just yet
		connectup = null;
		connectdown = null;
		
		yposition = transform.position.y;
		//default it is not part of the tower
		tower = false;
	}
	
	void Update () 
	{
		//the turtle below died so this one dies too
		if(connectdown != null && connectdown.layer == 11 )
		{
			connectdown = null;
			
			//disable the collider
			collider2D.enabled = false;
			
			//letting gravity act for the fall
			rigidbody2D.isKinematic = false;
			
			//dead turtle layer 11
			gameObject.layer = 11;
			//changing face to x
			face.GetComponent<SpriteRenderer>().sprite = deadface;
		}
		
		//the turtle above died so this one is now the top
		if(connectup != null && connectup.layer == 11)
		{
			connectup = null;
			yposition = transform.position.y;
			
			//manager then updates the stack height
			tutmanage.DecreaseTurtleHeight( yposition * 3);
		}
	}
	
	//when things hit the turtle
	void OnCollisionEnter2D( Collision2D collision )
	{
		GameObject other = collision.collider.gameObject;
		
		//if this turtle is already part of the stack
		if(gameObject.layer == 9)
		{
			//something landed on top of it
			if(other.layer == 8)
			{
				connectup = other;
			}
		}
		else if(tower == false && other.layer == 9)
		{
			tower = true;
			
			connectdown = other;
			
			StartCoroutine(DelayKinematic());
		}
	}
	
	IEnumerator DelayKinematic()
	{
		//play a pop sound
		soundman.PlayTurtlePop();
		
		yield return new WaitForSeconds(0.15f);
		
		// A turtle that died during the wait never joins the stack.
		if(gameObject.layer != 11)
		{	
			//setting layer for next turtle connections
			gameObject.layer = 9;
			
			yposition = transform.position.y;

			//changing kinematic setting to unaffected by gravity
			rigidbody2D.isKinematic = true;
			
			//manager updates the stack height
			tutmanage.UpdateTurtleHeight( yposition * 3);
		}
	}
}
