/*
 * Swaps this object's renderer between the focus and non-focus materials according to a focus
 * flag.
 */
using UnityEngine;

public class GI_MiniMapToken : MonoBehaviour {
	public Material FocusMaterial;
	public Material NonFocusMaterial;
	
	Renderer _renderer;
	
	public void Awake()
	{
		_renderer=GetComponent<Renderer>();
	}
	
	public void SetFocus(bool focus)
	{
		// If Awake found no Renderer, focus changes are ignored.
		if(!_renderer)
			return;
		
		if(focus)
		{
			_renderer.sharedMaterial=FocusMaterial;
		}
		else
		{
			_renderer.sharedMaterial=NonFocusMaterial;
		}
	}
}
