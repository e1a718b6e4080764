/*
 * Fades a mask mesh in while the position reported by CheckPointManager is inside this object's
 * box collider, and out when it leaves. Each frame the target alpha is 0 or 1, and the shown alpha
 * steps toward it. The shown alpha is written to every vertex colour, and the renderer is hidden
 * while it is zero.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class BlindMaskTrigger : MonoBehaviour
{
	private BoxCollider boxCollider;
	
	private MeshFilter meshFilter;
	private MeshRenderer meshRenderer;
	
	private float alpha = 0;
	private float _alpha = 0;
	
	public bool animate = true;
	private float speed = 10;
	
	
	void Awake()
	{
		alpha = 0;
		
		if(boxCollider == null) { boxCollider = GetComponent<BoxCollider>(); }
		if(boxCollider != null)  { boxCollider.isTrigger = true; }
			
		if (meshFilter == null) { meshFilter = GetComponent<MeshFilter>(); }
		if (meshRenderer == null) { meshRenderer = GetComponent<MeshRenderer>(); }
		
		UpdateAlpha(true);
	}
	
	void Update()
	{
		UpdateAlpha(false);
	}
	
	
	private void UpdateAlpha(bool forceUpdate)
	{
		if(boxCollider.bounds.Contains(CheckPointManager.MimpiPosition))
			alpha = 1;
		else
			alpha = 0;
		
		if (_alpha != alpha || forceUpdate)
		{
			if (meshFilter != null && meshFilter.mesh != null)
			{
				if (animate)
				{
					// Rounding toward the target makes the fade arrive: with deltaTime*speed at
					// 0.16, rising from 0.99 gives 99.16, which is ceiled to 100, so _alpha
					// becomes exactly 1 and the updates stop.
					float next = Mathf.Lerp(_alpha, alpha, Time.deltaTime * speed) * 100;
					_alpha = Mathf.Clamp01((alpha > _alpha ? Mathf.CeilToInt(next) : Mathf.FloorToInt(next)) * 0.01f);
				}
				else
					_alpha = alpha;

			
				Color[] colors = meshFilter.mesh.colors;
				for (int i = 0; i < colors.Length; ++i)
				{
					colors[i].a = _alpha;
				}
				meshFilter.mesh.colors = colors;
			}


			if (meshRenderer != null)
			{
				if (_alpha == 0)
				{
					meshRenderer.enabled = false;
				}
				else
				{
					meshRenderer.enabled = true;
				}
			}
		}
	}
}
