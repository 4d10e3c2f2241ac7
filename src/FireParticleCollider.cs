/*
 * While the particle system plays, each frame measures every live particle's distance to the role,
 * with z set to the role's z, and stores the largest in Config.mFireParticLen as the flame reach.
 * When it stops playing, the last value stays.
 */
using Spine;
using UnityEngine;

public class FireParticleCollider : MonoBehaviour 
{
    ParticleSystem ps = null;

    GameObject mRole=null;
    void Start()
    {
		ps = GetComponent<ParticleSystem>();
		mRole = GameObject.Find(Config.mcurBattleRoleObjectName);
		
    }
	
    void Update()
    {
        if(ps.isPlaying)
		{
            int particalsCount = ps.particleCount;
			ParticleSystem.Particle[] pp = new ParticleSystem.Particle[particalsCount];
			int particalsEmt = ps.GetParticles(pp);
			float maxLen = 0;
			for(int i=0;i<particalsEmt;i++)
			{
				Vector3 selParticalPos = pp[i].position;
				Vector3 selRolePos = mRole.transform.position;
				selParticalPos.z = selRolePos.z;
				float lenPosX = Vector3.Distance(selParticalPos,selRolePos);
				if(lenPosX>maxLen)
				{
					maxLen = lenPosX;
				}
			}
			Config.mFireParticLen = maxLen;
		}
	}
}
