/*
 * Moves this object to the first "map"-tagged point hit by a ray from the role, cast at a fixed
 * angle offset from the role's rotation. It recomputes only while the role moves or turns. mRole
 * must be set before Start, since Start caches its Rigidbody2D.
 */
using UnityEngine;
using DG.Tweening;
public class LightLogic : MonoBehaviour {
	public GameObject mRole;
	private Rigidbody2D mRoleRbd;
	private float mLastRoleAngle = 0;
	/// <summary>
	/// Each value adds a fixed angle to the role's z rotation: FRONT adds 90, LEFT adds 180 and
	/// RIGHT adds 0.
	/// </summary>
	public enum LightDir
	{
		LightDir_FRONT,
		LightDir_LEFT,
		LightDir_RIGTH,
	}
	public LightDir mDir = LightDir.LightDir_FRONT;
	// Use this for initialization
	void Start () {
		mRoleRbd = mRole.GetComponent<Rigidbody2D> ();
		mLastRoleAngle = mRole.transform.rotation.eulerAngles.z;
	}
	public void setRole(GameObject obj)
	{
		mRole = obj;
	}
	// Update is called once per frame
	void Update () {
		Vector3 angle = mRole.transform.rotation.eulerAngles;
		// Skipped while the role is still and has not turned since the last frame.
		if(mRoleRbd.velocity.x != 0 ||mRoleRbd.velocity.y !=0 || angle.z!=mLastRoleAngle)
		{
			Vector2 pos = Vector2.zero;
			pos.x = mRole.transform.position.x;
			pos.y = mRole.transform.position.y;
			float addAngle = 90;
			if(mDir == LightDir.LightDir_FRONT)
			{
				addAngle = 90;
			}
			else if(mDir == LightDir.LightDir_LEFT)
			{
				addAngle = 180;
			}
			else if(mDir == LightDir.LightDir_RIGTH)
			{
				addAngle = 0;
			}
			float siny =Mathf.Sin((angle.z + addAngle)*Mathf.Deg2Rad);
			float cosy = Mathf.Cos((angle.z + addAngle)*Mathf.Deg2Rad);
			Vector2 rayDir = Vector2.zero;
			rayDir.x = 6*cosy;
			rayDir.y = 6*siny;
			// RaycastAll is given no distance, so the factor of 6 sets only the drawn debug line.
			// The hits come back nearest first.
			RaycastHit2D[] allhits = Physics2D.RaycastAll(pos,rayDir);
			Debug.DrawRay(pos,rayDir);
			for(int i=0;i<allhits.Length;i++)
			{
				RaycastHit2D hit = allhits[i];
				// The nearest "map" hit wins. With no such hit, the position stays unchanged.
				if(hit.collider.CompareTag("map"))
				{
					Vector3 tempPos = Vector3.zero;
					tempPos.x = hit.point.x;
					tempPos.y = hit.point.y;
					tempPos.z = -4;
					this.transform.position = tempPos;
					break;
				}
			}
		}
		// The angle is recorded every frame, so the next frame compares against it.
		mLastRoleAngle = mRole.transform.rotation.eulerAngles.z;
	}
}
