/*
 * Relays calls to the player in GlobalVars.Sprite. Strike, shoot and cast are dropped while
 * GlobalVars.Pause is above zero, but the two end calls always pass through.
 */
using UnityEngine;

public class AnimManager : MonoBehaviour {

	void Strike ()
	{
		if (GlobalVars.Pause > 0)
			return;
		GlobalVars.Sprite.Strike (0, null);
	}
	
	void Shoot ()
	{
		if (GlobalVars.Pause > 0)
			return;
        GlobalVars.Sprite.Shoot ();
	}
	
	void Cast ()
	{
		if (GlobalVars.Pause > 0)
			return;
        GlobalVars.Sprite.Cast ();
	}
	
	void AttackEnd ()
	{
        GlobalVars.Sprite.AttackEnd ();
	}
	
	void MagicEnd ()
	{
        GlobalVars.Sprite.MagicEnd ();
	}

	void SetAlpha (int Percent)
	{
		// Percent 50 gives alpha 0.5, with the colour kept white.
		GetComponent<SpriteRenderer>().material.color = new Color (1, 1, 1, ((float)Percent) / 100);
	}

	void Destroy ()
	{
		Destroy (gameObject);
	}
}
