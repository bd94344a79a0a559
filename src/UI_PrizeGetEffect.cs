/*
 * Prize reveal effect. Setup switches every material under the prize box to the Unlit/Texture
 * shader, then instantiates the image for the prize ID under PrizeLocator with a reset local
 * transform. Finally it starts this object's default animation. PrizeBoxAnimationStart plays the
 * box's own animation.
 */
using UnityEngine;

public class UI_PrizeGetEffect : MonoBehaviour
{
    public Transform PrizeLocator = null;
    public Transform PrizeBox = null;
    public Animation PrizeBoxAnimation = null;

    //===============================================
    private Animation mAnimation;

    public void Setup(int iPrizeID)
    {
        Renderer[] aRenderers = PrizeBox.GetComponentsInChildren<Renderer>();
        foreach(Renderer aRenderer in aRenderers)
        {
            // Renderer.materials returns per-renderer instances, so the shader change touches only
            // this effect's renderers.
            Material[] aMaterials = aRenderer.materials;
            foreach(Material aMaterial in aMaterials)
            {
                aMaterial.shader = Shader.Find("Unlit/Texture");
            }
        }
        Transform aPrizeImage = Prizes.GetPrizeImagesResource<Transform>(iPrizeID);

        Transform aPrizeImageInstance = Instantiate(aPrizeImage) as Transform;
        aPrizeImageInstance.parent = PrizeLocator;
        aPrizeImageInstance.localPosition = Vector3.zero;
        aPrizeImageInstance.localRotation = Quaternion.identity;
        aPrizeImageInstance.localScale = Vector3.one;

        mAnimation = GetComponent<Animation>();

        // 再生開始（自動再生しなくなったので明示的に呼ぶ）
        mAnimation.Play();
    }

    private void PrizeBoxAnimationStart()
    {
        PrizeBoxAnimation.Play();
    }
}
