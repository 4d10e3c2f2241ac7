/*
 * Drives a pooled rocket that flies on a gravity-free Rigidbody2D while looping the RPG animation.
 * On touching a tagged object it plays a one-shot bomb animation, removes its physics body and
 * collider, and notifies child components and the main camera. Spine events from the bomb
 * animation trigger damage, and its completion hides the rocket and returns it to BulletPool;
 * OnEnable restores the flying state for the next reuse.
 */
using lormeRel;
using UnityEngine;
using Spine;
using Spine.Unity;

public class RocketLogic : MonoBehaviour
{
		private bool mBomb = false;
		private bool mAttackEnd = false;
		public bool Bomb {
			get{ return mBomb;}
			set{ mBomb = value;}
		}
		public bool AttackEnd{
			get{ return mAttackEnd;}
			set{ mAttackEnd = value;}
		}

		private SkeletonAnimation skeletonAnimation = null;
		//flying velocity
		public float mSpeed = 8;
		private Vector2 mVelocity = Vector2.zero;
		private Vector3 pos = Vector3.zero;

		void Awake ()
		{
				skeletonAnimation = GetComponent<SkeletonAnimation> ();
				skeletonAnimation.state.SetAnimation (0, "RPG", true);
		}

		void OnEnable ()
		{
				mBomb = false;
				mAttackEnd = false;
				// An explosion disables the box and destroys the Rigidbody2D, so each reuse from
				// the pool re-enables the box and re-creates the body with zero gravity.
				BoxCollider2D box = gameObject.GetComponent<BoxCollider2D> ();
				box.enabled = true;
				Rigidbody2D rig = gameObject.GetComponent<Rigidbody2D> ();
				if (rig == null) {
						rig = gameObject.AddComponent<Rigidbody2D> ();
						rig.gravityScale = 0;
				}
				// Velocity is the stored direction times mSpeed, e.g. (1, 0) at the default 8
				// gives 8 units per second to the right; it stays zero unless setVelocity stored a
				// direction while mBomb was true.
				rig.velocity = mSpeed * mVelocity;
				if (pos != Vector3.zero) {
						transform.position = pos;
				}
				skeletonAnimation.state.SetAnimation (0, "RPG", true);
		}

		void OnDisable ()
		{
				// The handlers are added again on each explosion, so removing them here keeps a
				// reused rocket from running them twice.
				skeletonAnimation.state.Complete -= bombCompelte;
				skeletonAnimation.state.Event -= bombEvent;
		}

		public void setStartPos (Vector3 p)
		{
				pos = p;
		}

		public void setVelocity (Vector2 v2)
		{
				if (!mBomb) {
			
						Rigidbody2D rig = gameObject.GetComponent<Rigidbody2D> ();
						rig.velocity = mSpeed * v2;
				} else {
						mVelocity = v2;
				}
		}

		void OnTriggerEnter2D (Collider2D coll)
		{
				if (mBomb) {
						return;
				}
				if (coll.gameObject.CompareTag ("monster") 
						|| coll.gameObject.CompareTag ("map")
						|| coll.gameObject.CompareTag ("explosive")
						|| coll.gameObject.CompareTag ("door")
						|| coll.gameObject.CompareTag ("turret")
            || coll.gameObject.CompareTag ("egg")
						) {

						BroadcastMessage ("enableBox");
						BroadcastMessage ("setBombActiveObject", coll.gameObject);
			
						skeletonAnimation.state.ClearTracks ();
						skeletonAnimation.state.SetAnimation (0, "bomb", false);
						skeletonAnimation.state.Complete += bombCompelte;
						skeletonAnimation.state.Event += bombEvent;
						Rigidbody2D rig = gameObject.GetComponent<Rigidbody2D> ();
						rig.velocity = Vector2.zero;
						rig.mass = 0;
			
						BoxCollider2D box = gameObject.GetComponent<BoxCollider2D> ();
						box.enabled = false;
			
						Destroy (rig);
						mBomb = true;
						Camera.main.SendMessage ("playeSound", "explode_rocket1");
						Camera.main.SendMessage ("shake", 4f);
				}
		}

		private void bombCompelte (Spine.TrackEntry trackEntry)
		{
				if (!mBomb) {
						return;
				}
				gameObject.SetActive (false);
				BulletPool.getInstance ().RecycleBullet (gameObject, "Prefabs/RocketBulet");
		}

		private void bombEvent (Spine.TrackEntry trackEntry, Spine.Event e)
		{
				if (e.data.name == "attacking") {
						mAttackEnd = true;
						BroadcastMessage ("excutedamage");
				}
		}
}
