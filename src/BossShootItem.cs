/*
 * Handles a boss projectile. On its first trigger contact it damages any player it touches and
 * records the failure reason if the player's health reaches zero. Explosive shots then play "bomb"
 * once, drop their collider and body, and destroy themselves when the animation completes.
 * Non-explosive shots pass through other objects and are destroyed only on hitting the map.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class BossShootItem : MonoBehaviour {
	private SkeletonAnimation Skeleton;
	[HideInInspector]
	public float mDamage;
	bool mBomb =false;
	[Tooltip("发射的速度")]
	public float Speed;
	[Tooltip("碰撞后是否会爆炸")]
	public bool canBomb = true;
	// Use this for initialization
	void Start () {
		this.Skeleton = this.GetComponent<SkeletonAnimation> ();
	}

	public void OnTriggerEnter2D(Collider2D other){
		// Once exploding, later contacts are ignored so damage is dealt only once.
		if (this.mBomb) {
			return;
		}

		if (!other.CompareTag ("map")) {
			playerContral pc = other.GetComponent<playerContral> ();
			if (pc != null) {
				pc.excuteDamage (this.mDamage);
				if(pc.HpPecent() <= 0f){
					Config.faildType = "killed by monster shoot";
				}
			}
		} else if(!canBomb){
			GameObject.Destroy (this.gameObject);
			return;
		}

		if (canBomb) {
			this.mBomb = true;
			this.Skeleton.AnimationState.SetAnimation (0, "bomb", false);
			this.Skeleton.AnimationState.Complete += AnimaComplete;
			this.GetComponent<BoxCollider2D> ().enabled = false;
			Destroy (this.GetComponent<Rigidbody2D> ());
		}
	}

	void AnimaComplete(TrackEntry entry){
		if(this.mBomb){
			GameObject.Destroy (this.gameObject);
		}
	}
}
