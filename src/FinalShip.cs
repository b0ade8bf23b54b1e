using UnityEngine;

public class FinalShip : MonoBehaviour
{
	//the last princess stage plays the ship's animation
	public void PlayFinalSequence()
	{
		animation.Play();
	}
}
