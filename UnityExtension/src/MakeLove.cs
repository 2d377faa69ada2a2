/*
 * Pickup that, when its countdown finishes, triggers PairCollision on the character and on its
 * pair, plays smoke, fades out its sprites and then destroys itself.
 */
using Assets;
using UnityEngine;

public class MakeLove : PickupBase
{
	bool killInvoked;

	protected override void StartEffect(GameObject character)
	{
		// Setting destroyed stops the base class from tracking or counting down any more.
		destroyed = true;
		var characterHelper = character.GetComponent<OnCollisionWithPair>();
		characterHelper.Pair.GetComponentInChildren<OnCollisionWithPair>().PairCollision();
		characterHelper.PairCollision();
		Smoke.Play();
		// The alpha drops by 0.1 every 0.02 s, so a fully opaque sprite reaches zero after about
		// ten calls. Kill follows 0.5 s later.
		InvokeRepeating("FadeOut", 0.0f, 0.02f);
	}

	private void FadeOut()
	{
		foreach (var renderer in GetComponentsInChildren<SpriteRenderer>())
		{
			renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, renderer.color.a - 0.1f);
			if (renderer.color.a <= 0 && !killInvoked)
			{
				killInvoked = true;
				CancelInvoke();
				Invoke("Kill", 0.5f);
			}
		}
	}

	private void Kill()
	{
		gameObject.DestroyEverywhere();
	}
}
