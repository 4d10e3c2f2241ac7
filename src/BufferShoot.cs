/*
 * Handles a projectile that damages each monster it touches without stopping and is destroyed on
 * contact with the map.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class BufferShoot : MonoBehaviour {
	SkeletonAnimation mSkeleton;
	[HideInInspector]
	public float mDamage;
	[Tooltip("发射的速度")]
	public float Speed = 15;
	// Use this for initialization
	void Start () {
		this.mSkeleton = this.GetComponent<SkeletonAnimation> ();
	}

	public void OnTriggerEnter2D(Collider2D other){
		if (other.gameObject.CompareTag ("monster")) {
			MonsterAi ma = other.gameObject.GetComponent<MonsterAi> ();
			ma.excuteDamage (this.mDamage, false, false);
		} else if (other.gameObject.CompareTag ("map")) {
			GameObject.Destroy (this.gameObject);
		}
	}
}
