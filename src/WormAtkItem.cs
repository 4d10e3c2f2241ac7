/*
 * Plays a worm attack as a chain of Spine animations, start then normal then end, and destroys the
 * object after the last one, or after the first if both normal and end names are empty. Trigger
 * enter and exit, matched by the battle role's name, track contact. Spine events drive the rest:
 * attacking1 damages the role only while it is touching, call spawns a pooled object at a bone,
 * and playsound forwards a sound to the main camera.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using lormeRel;

public class WormAtkItem : MonoBehaviour {
	private playerContral mRole;

	[Tooltip("伤害")]
	public float mDamage = 0;
	[Tooltip("出场动画")]
	public string  mStartAnima;
	[Tooltip("持续动画")]
	public string mNormalAnima;
	[Tooltip("退出动画")]
	public string mEndAnima;
	[Tooltip("召唤的怪物名称")]
	public string CallMonsterName;
	private SkeletonAnimation skele;
	// Use this for initialization
	void Start () {
		GameObject player = GameObject.Find(Config.mcurBattleRoleObjectName);
		mRole = player.GetComponent<playerContral>();
		skele = GetComponent<SkeletonAnimation>();
		skele.AnimationState.Complete += AnimaComplete;
		skele.AnimationState.Event+= AnimaEvent;
	}
	private void AnimaComplete(Spine.TrackEntry entry)
	{
		if(string.IsNullOrEmpty(mEndAnima) && string.IsNullOrEmpty(mNormalAnima))
		{
			Destroy(gameObject);
			return;
		}
		if(entry.animation.name == mStartAnima)
		{	
			skele.AnimationState.SetAnimation(0,mNormalAnima,false);
			
		}
		else if(entry.animation.name == mNormalAnima)
		{
			skele.AnimationState.SetAnimation(0,mEndAnima,false);
			
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	private bool collisionRole = false;
	public void OnTriggerEnter2D(Collider2D other) {
		if(other.name == Config.mcurBattleRoleObjectName)
		{
			collisionRole = true;
		}
	}
	
	public void OnTriggerExit2D(Collider2D other) {
		if(other.name ==  Config.mcurBattleRoleObjectName)
		{
			collisionRole = false;
		}
	}
	
	
	private void AnimaEvent(Spine.TrackEntry trackEntry,Spine.Event e)
	{
		
		if(e.Data.name == "attacking1")
		{
			if(collisionRole)
			{
				mRole.excuteDamage(mDamage);
			}
		}
		else if(e.Data.name == "call")
		{
			
			// The event's string names the bone used as the spawn point.
			Bone tbone = skele.skeleton.FindBone(e.stringValue);
			
			
			Vector3 pos =tbone.GetWorldPosition(transform);
			pos.z = -1.9f;
			GameObject mon = GameObjectPool.getInstance().getObject(transform,CallMonsterName);
			mon.transform.parent = transform.parent;
			MonsterData md = mon.GetComponent<MonsterData>();
			// Spawns with MonsterData get their AI reset and a 10000 activation distance; others
			// are placed at z -0.4 and rotated by the event's int in degrees.
			if(md != null)
			{
				MonsterAi ai = mon.GetComponent<MonsterAi>();
				ai.monsterState = MONSTER_STATE.MONSTER_STATE_NONE;
				md.mActiveDistance = 10000;
			}
			else{
				pos.z = -0.4f;
				Vector3 rot2 = Vector3.zero;
				rot2.z = e.intValue;
				mon.transform.rotation = Quaternion.Euler(rot2);
			}
			mon.transform.position = pos;
		}
		else if(e.data.name == "playsound")
		{
			Camera.main.SendMessage("playeSound",e.stringValue);
		}
	}
}
