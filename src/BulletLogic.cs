/*
 * Handles a pooled bullet. The bullet tweens to a target, or collapses its x-scale, while showing
 * a trail. It then plays a hit particle and either returns to BulletPool under mPrefab or destroys
 * itself. Each bullet owns its own hit-effect instance, which reset recreates when missing and
 * OnDestroy removes. Callers use reset before reuse, then MovetTo or ScaleXToZero. When the motion
 * completes, the particle stops after 0.2 s and the bullet is recycled after 0.3 s.
 */
using UnityEngine;
using DG.Tweening;

public class BulletLogic : BaseScript {
	public string mPrefab;
	float mTimeCount;
	public GameObject mHitEft;
	ParticleSystem mHitParticle;
	TrailRenderer mTrender;
	public bool mNeedRecycle = true;
	bool showeft = true;

	void Awake(){
		this.mTimeCount = 0;
		this.mHitEft = Instantiate (Resources.Load<GameObject> ("Prefabs/bulet_hiteft2"));
		this.mHitParticle = this.mHitEft.GetComponent<ParticleSystem> ();
		this.mHitParticle.Stop ();

		this.mTrender = this.GetComponent<TrailRenderer> ();
		this.mTrender.enabled = false;
		mTrender.Clear ();
		Color cl = this.mTrender.endColor;
		// A zero end alpha makes the trail fade out toward its tail.
		cl.a = 0f;
		this.mTrender.endColor = cl;
	}

	void OnDestroy(){
		if(this.mHitEft != null){
			Destroy (mHitEft);
		}
	}

	public void reset(float delay = 0f){
		showeft = true;
		if (this.mHitEft == null) {
			this.mHitEft = Instantiate (Resources.Load<GameObject> ("Prefabs/bulet_hiteft2"));
			this.mHitParticle = this.mHitEft.GetComponent<ParticleSystem> ();
			this.mHitParticle.Stop ();
		}
		if(this.mTrender == null){
			this.mTrender = this.GetComponent<TrailRenderer> ();
			this.mTrender.enabled = false;
			Color cl = this.mTrender.endColor;
			cl.a = 0f;
			this.mTrender.endColor = cl;
		}
		mTrender.Clear ();
	}

	void resetDely(){
		if (this.showeft) {
			this.mHitParticle.Play ();
		}
		this.mTimeCount = 0;
	}

	public void setEftVisiavle(bool visiable){
		if (visiable) {
			this.mHitParticle.Play ();
			showeft = true;
		} else {
			this.mHitParticle.Stop ();
			showeft = false;	
		}
	}

	public void MovetTo(Vector2 targetpos, float time, float delay = 0f){
		Vector3 target = Vector3.zero;
		target.x = targetpos.x;
		target.y = targetpos.y;
		target.z = this.transform.position.z;
		Tweener td = this.transform.DOMove (target, time).SetEase(Ease.Linear).OnComplete (compelteMove);
		// Clearing prevents a reused bullet from drawing a trail from its previous position.
		this.mTrender.Clear ();
		if (delay > 0f) {

			td.SetDelay (delay);
			// The trail turns on only when the delayed tween starts, so nothing is drawn while the
			// bullet waits.
			CallBackDelay (delay, showTrailDelay);
		} else {
			this.mTrender.enabled = true;
		}
	}

	void showTrailDelay(){
		this.mTrender.enabled = true;
	}

	public void ScaleXToZero(float time = 0.08f, float delay = 0f){
		Tweener td = this.transform.DOScaleX (0f, time).OnComplete (compelteMove);
		if (delay > 0f) {
			td.SetDelay (delay
				
			);
		}

		// Fires halfway through the collapse. For example, with a time of 0.08 and no delay it
		// fires at 0.04 s, playing the hit particle before completion plays it again.
		CallBackDelay (delay + time / 2,resetDely);
	}

	void compelteMove(){
		if (this.showeft) {
			this.mHitParticle.Play ();
		}

		CallBackDelay (0.3f, recyle);
		// The particle stops at 0.2 s, before the bullet is recycled at 0.3 s.
		CallBackDelay (0.2f, stopParticle);
	}

	void stopParticle(){
		this.mHitParticle.Stop ();
	}

	void recyle(){
		this.mTrender.Clear ();
		if (this.mTrender != null) {
			this.mTrender.enabled = false;
		}

		// With mNeedRecycle false the bullet is destroyed instead of returned to the pool, and
		// OnDestroy removes its hit effect.
		if (mNeedRecycle) {
			lormeRel.BulletPool.getInstance ().RecycleBullet (this.gameObject, mPrefab);
		} else {
			GameObject.Destroy (this.gameObject);
		}
	}

	// Update is called once per frame
	void Update () {
		base.Update ();
	}
}
