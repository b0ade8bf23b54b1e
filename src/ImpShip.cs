/*
 * Plays one of five named clips on animate for a level from 0 to 4; any other level plays nothing.
 */
using UnityEngine;

public class ImpShip : MonoBehaviour {
	
	public Animation animate;
	
	public void PlayImpLevel (int level){
		if (level == 0){
			animate.Play("imp_zero");
		}
		else if (level == 1){
			animate.Play("imp_one");
		}
		else if (level == 2){
			animate.Play("imp_two");
		}
		else if (level == 3){
			animate.Play("imp_three");
		}
		else if (level == 4){
			animate.Play("imp_four");
		}
	}
	
}
