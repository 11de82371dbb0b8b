/*
 * Swaps the sprite name on a target UISprite between normal, hover and pressed states as hover and
 * press events reach this object. Start takes the target's current sprite as the normal one.
 * Releases return to hover or normal depending on highlight state.
 */
using UnityEngine;

[AddComponentMenu("RPG and MMO UI/Image Thumb")]
public class ImageThumb : MonoBehaviour {
	
	public UISprite Target;
	public string NormalSprite;
	public string HoverSprite;
	public string PressedSprite;

	void UpdateImage(){
                if ( this.enabled && Target != null && !string.IsNullOrEmpty(NormalSprite) && !string.IsNullOrEmpty(HoverSprite) ) {	
                        Target.resource = (UICamera.IsHighlighted(base.gameObject)) ? HoverSprite : NormalSprite;
		}
	}

    void Start() {        		
        if( Target != null ) {
            // Replaces any NormalSprite set beforehand.
            NormalSprite = Target.resource;
        }
    }

	void OnPress( bool a){
                // On release, or when PressedSprite is empty, UpdateImage chooses hover or normal
                // instead.
                if (this.enabled && a && Target != null && !string.IsNullOrEmpty(PressedSprite)) {												
			Target.resource = PressedSprite;
			Target.Update();
		}
		else
		{
			UpdateImage();
		}
	}
	
	void OnHover( bool a){		
                // Nothing changes unless both normal and hover names are set.
                if (this.enabled && Target != null && !string.IsNullOrEmpty(NormalSprite) && !string.IsNullOrEmpty(HoverSprite) ) {
                        Target.resource = (a) ? HoverSprite : NormalSprite;
			Target.Update();
		}
	}
}
