/*
 * Puts a shop item's materials on the eye, setting the three eye materials together and the skin
 * on its own, through a static instance claimed by the first Awake.
 */
using UnityEngine;

public class EyeVisuals : MonoBehaviour {
    public static EyeVisuals instance;

    public Renderer eyeInsideRenderer;
    public Renderer eyeOutsideRenderer;
    public Renderer irisRenderer;
    public Renderer skinRenderer;

    void Awake() {
        if (instance == null) {
            instance = this;
        }
    }

    public void SetEyeVisuals(ShopItem item) {
        eyeInsideRenderer.material = item.eyeInsideMaterial;
        eyeOutsideRenderer.material = item.eyeOutsiteMaterial;
        irisRenderer.material = item.irisMaterial;
    }

    public void SetSkinVisuals(ShopItem item) {
        skinRenderer.material = item.skinMaterial;
    }
}
