/*
 * Draws a flickering lightning bolt with a LineRenderer from gun, or from this object when gun is
 * unset, to a target. Every 1/lightningFrequency seconds it rebuilds the bolt's jittered, curved
 * points and spawns a random explosion prefab at the target, while the texture scrolls every
 * frame. Its alpha fades in over lifeAfterOff, holds for life seconds, then fades out, and the
 * object destroys itself.
 */
using UnityEngine;
using System;

public class Tesla : MonoBehaviour
{
	public Transform[] explosion;
	[HideInInspector]
	public Transform tTarget;

	public Vector3 target;

	public int sectionsPerBranch;

	public LineRenderer lineRenderer;

	public float timeCount;
	public float offset;
	public float life;
	public float dLife;
	public float lightningFrequency;
	public float lightningWidth;
	public float lightningCurve;
	public float lightningBoltJitter;
	public float speedOffset;
	public Color color;
	public float lifeAfterOff;
	public Transform gun;

	void Update()
	{
		if(tTarget)
		{
			target = tTarget.position;
		}
		
		timeCount += Time.deltaTime;
		
		// A lightningFrequency of 20 redraws the bolt every 0.05 s.
		if (timeCount >= 1f / lightningFrequency)
		{
			if (!lineRenderer.enabled)
			{
				lineRenderer.enabled = true;
			}
			
			timeCount = 0f;
			
			Vector3 diff;

			if(gun)
			{
				diff = (target  - gun.position) / sectionsPerBranch;
			}
			else
			{
				diff = (target  - transform.position) / sectionsPerBranch;
			}

			Vector3[] points = new Vector3[sectionsPerBranch];
			
			// Points 0 and last are left unset here, because those two positions are written
			// directly as the start and the target. The LineRenderer needs sectionsPerBranch
			// positions.
			for (int i = 1; i < points.Length - 1; i++)
			{
				if(gun)
				{
					points[i] = gun.position + diff * i;
				}
				else
				{
					points[i] = transform.position + diff * i;
				}
			}
			
			if(gun)
			{
				lineRenderer.SetPosition(0, gun.position);
			}
			else
			{
				lineRenderer.SetPosition(0, transform.position);
			}
			lineRenderer.SetPosition(points.Length - 1, target);
			
			lineRenderer.SetWidth(lightningWidth, lightningWidth);
			
			for (int i = 1; i < sectionsPerBranch - 1; i++)
			{
				// Reduces to lightningCurve * sin(π·i/n): with n = 10, i = 5 gets the full curve
				// and i = 1 about 0.31 of it, which bows the bolt's middle.
				float curveShift = lightningCurve * Mathf.Sin(3.1415927f * (i * 180) / sectionsPerBranch / 180f);
				lineRenderer.SetPosition(i, AddVectorJitter(points[i], lightningBoltJitter, curveShift));
			}

			//+++ explosion 을 바꿔가면서 출동
			int explosionIndex = (int)Mathf.Round((UnityEngine.Random.Range( 0, explosion.Length ) ));
			Instantiate(explosion[explosionIndex], target, transform.rotation);
			//---
		}
		
		offset -= Time.deltaTime * speedOffset;
		
		lineRenderer.material.SetTextureOffset("_MainTex",  new Vector2(offset, 0));
		
		// With lifeAfterOff 0.5, alpha rises from 0 to 1 over 0.5 s, stays while life counts down,
		// then drops back over 0.5 s.
		if(life < 0 )	// 사라질때 fade out
		{
			dLife -= Time.deltaTime;
			
			if(dLife < 0 ) 
			{
				Destroy(gameObject);
			}
			else
			{
				lineRenderer.material.SetColor("_TintColor", new Color(color.r,color.g,color.b,  dLife / lifeAfterOff));
			}
		}
		else if(dLife < lifeAfterOff)	// 생성되면 fade in
		{
			dLife += Time.deltaTime;
			lineRenderer.material.SetColor("_TintColor", new Color(color.r,color.g,color.b, dLife / lifeAfterOff));
		}
		else 	// fade 이펙트 후에 지속시간 설정 후에 사라지기
		{
			life -= Time.deltaTime;
		}
		
	}
	
	public Vector3 AddVectorJitter(Vector3 vector, float jitter, float shift)
	{
		vector += Vector3.left * UnityEngine.Random.Range(-jitter, jitter);
		vector += Vector3.up * UnityEngine.Random.Range(-jitter, jitter);
		vector += Vector3.forward * UnityEngine.Random.Range(-jitter, jitter);
		vector += Vector3.up * shift;
		return vector;
	}
}
