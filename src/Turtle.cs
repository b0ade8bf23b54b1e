using UnityEngine;
using System.Collections;

/// <summary>
/// Layers used here: 8 and 14 are loose turtles, 9 and 12 are stacked ones (14 becomes 12 when
/// stacked), and 11 is dead.
/// </summary>
public class Turtle : MonoBehaviour
{
	//connect nodes used for counting balance are assigned here
	public GameObject connectup, connectdown;
	
	//turtle body sprites
	public Sprite[] greenbodies;
	public Sprite[] pinkbodies;
	
	public Sprite aliveface, deadface, happyface;
	public string turtlename;
	
	//turtle children objects gameobject holders for hats and faces
	public GameObject hat, face;
	
	//array which will be assigned from the manager 
	private Sprite[] hats;
	
	//position used for the stack height
	private float yposition;
	//set once the turtle has connected to the stack
	private bool tower;
	//turning into a pink rainbow turtle
	private bool pink;
	
	//playing a pop noise when turtles connect
	private SoundManager soundman;
	//the manager game object reference
	private Manager manage;
	
	void Start ()
	{
		manage = Camera.main.gameObject.GetComponent<Manager>( );
		soundman = manage.sound.GetComponent<SoundManager>( );
		
		//connect nodes null as not assigned just yet
		connectup = null;
		connectdown = null;
		
		//position used for balance as well
		yposition = transform.position.y;
		//default it is not part of the tower
		tower = false;
		
		hats = manage.selectedhats;
		
		//if there are hats at all player doesn't have to have one
		if( hats.Length > 0)
		{
			//choosing a random hat from selected array
			hat.GetComponent<SpriteRenderer>().sprite = hats[Random.Range(0, hats.Length)];
		}
		
		//if the turtle is not a pink rainbow turtle
		if(pink == false)
		{
			//randomly choosing a green body
			gameObject.GetComponent<SpriteRenderer>().sprite = greenbodies[Random.Range(0, 3)];
		}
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
			
			manage.ChangeCasualtiesCount(1);
		}
		
		//the turtle above died so this one is now the top
		if(connectup != null && connectup.layer == 11)
		{
			connectup = null;
			yposition = transform.position.y;
			
			//manager then updates the stack height
			manage.DecreaseTurtleHeight( yposition * 3);
		}
	}
	
	//when things hit the turtle
	void OnCollisionEnter2D( Collision2D collision )
	{
		GameObject other = collision.collider.gameObject;
		
		//if this turtle is already part of the stack
		if(gameObject.layer == 9 || gameObject.layer == 12)
		{
			//something landed on top of it
			if(other.layer == 8 || other.layer == 14)
			{
				connectup = other;
			}
		}
		else if(tower == false && (other.layer == 9 || other.layer == 12))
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
		
		manage.CheckCeiling(gameObject);

		// While the ship boosts, the turtle locks in at once; otherwise it settles for 0.15 s
		// first.
		if(manage.shipboosting == false)
		{
			yield return new WaitForSeconds(0.15f);
		}
		
		// A turtle that died during the wait never joins the stack.
		if(gameObject.layer != 11)
		{	
			//setting layer for next turtle connections
			if(gameObject.layer == 14)
			{
				gameObject.layer = 12;
			}
			else
			{
				gameObject.layer = 9;
			}
			
			yposition = transform.position.y;

			//changing kinematic setting to unaffected by gravity i.e. it appears to be on the ship
			rigidbody2D.isKinematic = true;
			
			//manager updates the stack height
			manage.UpdateTurtleHeight( yposition * 3);
		}
	}
	
	//turns the turtle into a pink rainbow turtle
	public void ChangeToRainbow()
	{
		pink = true;
		
		//randomly displaying a pinkbody
		gameObject.GetComponent<SpriteRenderer>().sprite = pinkbodies[Random.Range(0, 3)];
		//displaying happy face
		face.GetComponent<SpriteRenderer>().sprite = happyface;
	}
}
