/*
 * Counts a pickup: once the battle role is within 0.5 units, adds one to Config.mCollectionNum for
 * this item's type, creating the entry at 1 the first time, and destroys the item.
 */
using UnityEngine;
public class collectionItem : MonoBehaviour {
	
	private GameObject mRole;
	[Tooltip("收集的类型")]
	public collection_type mType;

	// Use this for initialization
	void Awake () {

	}
	
	void Start () {

		mRole = GameObject.Find(Config.mcurBattleRoleObjectName);
	}

	// Update is called once per frame
	void Update () {
		Vector2 ccp = gameObject.transform.position;
		Vector2 rcp = mRole.transform.position;
		float dis = Vector2.Distance(ccp,rcp);
		if(dis <= 0.5f)
		{
			if(Config.mCollectionNum.ContainsKey((int)mType))
			{
				Config.mCollectionNum[(int)mType]+= 1;
			}
			else
			{
				Config.mCollectionNum.Add((int)mType,1);
			}

			Destroy(gameObject);

		}
	}

}
