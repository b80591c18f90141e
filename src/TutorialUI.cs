using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Tutorial coin and ammo banner that saves every pickup, animates the totals and advances the
/// tutorial after the third ammo pickup.
/// </summary>
public class TutorialUI : MonoBehaviour
{
    public Transform coinImgTransform;                          //Assiging coin image transform for some custom animation and positioning 
    public Transform ammoImgTransform;                          //Assiging ammo image transform for some custom animation and positioning

    int totalCoinsVariable;                                     //Integer variable used to increment or decrement the total coins value
    int totalBulletsVariable;                                   //Integer variable used to increment or decrement the total ammo value
    Vector3 totalCoinsInitialSize;                              //Custom variable used to Restore the Initial Vector coordinates of coin image which are later used in Doscale tween
    Vector3 totalAmmoInitialSize;                               //Custom variable used to Restore the Initial Vector coordinates of ammo image which are later used in Doscale tween

    public TextMeshProUGUI coinsText;                           //Accumulating the TMPro component that is used for Showing up the Coins string inside  UI Baner  
    public TextMeshProUGUI ammoText;                            //Accumulating the TMPro component that is used for Showing up the Ammo string inside  UI Baner
    public Slider healthSlider;                                 //Accumulating the Slider Component that would be used to bring in the blood fill meter
    public BoxCollider healthBoxCollider;                       //Boxcollider that is on the player and which will be used to help in triggers         

    /// <summary>
    /// Counts ammo pickups, not ammo amount. It drops by one per call whatever _value is, so the
    /// tutorial advances only on the third call.
    /// </summary>
    int ammoUnitCount = 3;                                      //Custom value assigned manually as 3. This hardcoding is done eventually so that to break away the 
                                                                //Player animations after 3 ammo pickups on tutorial scene.
    void Start()
    {
        totalCoinsVariable = GameController.Instance.userData.totalCoins;
        totalBulletsVariable = GameController.Instance.userData.totalAmmo;
        // Rest scales are cached before any punch runs, so later restores never pick up a
        // mid-punch size.
        totalCoinsInitialSize = coinImgTransform.localScale;
        totalAmmoInitialSize = ammoImgTransform.localScale;                                                                      
        // "N0" gives whole numbers with the culture's group separator, e.g. 12345 as "12,345" in
        // English cultures.
        coinsText.text = totalCoinsVariable.ToString("N0");
        ammoText.text = totalBulletsVariable.ToString("N0");
    }

    
    public void UpdateCoins(int _value)
    {
        //Setting custom values in our gamecontroller to update the user data so that it can be later used to display the score
        GameController.Instance.userData.totalCoins += _value;
        Debug.LogError(GameController.Instance.userData.totalCoins);
        GameController.Instance.userData.Save();
        UIHandler.instance.gameScreenHandler.UpdateGameCoinsAndAmmoData(GameController.Instance.userData.totalCoins, GameController.Instance.userData.totalAmmo);

        // Completing running punches and resetting scale stops rapid pickups from stacking
        // punches.
        coinImgTransform.DOKill(true);
        coinImgTransform.localScale = totalCoinsInitialSize;

        // Counts the shown number from the last shown value to the saved total in 0.2s, e.g. 100
        // to 150. This tween is not bound to the transform, so the DOKill above does not stop it.
        DOTween.To(() => totalCoinsVariable, x => totalCoinsVariable = x, GameController.Instance.userData.totalCoins, 0.2f).OnUpdate(()=>
        {
            if (coinsText != null)
            {
                coinsText.text = totalCoinsVariable.ToString("N0");
            }
        }
        ).OnComplete(()=> { });

        // Three yoyo loops of 0.1s each give about 0.3s of punching, after which the cached rest
        // scale is put back.
        coinImgTransform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.1f, 10, 1).SetLoops(3, LoopType.Yoyo).OnComplete(() =>
        {
            if (coinImgTransform != null)
            {
                coinImgTransform.localScale = totalCoinsInitialSize;
            }
        });
    }

    public void UpdateAmmo(int _value)
    {
        Debug.LogError("Peeche dheko");
        ammoUnitCount--;
        GameController.Instance.userData.totalAmmo += _value;
        GameController.Instance.userData.Save();//Setting custom values in our gamecontroller to update the user data so that it can be later used to display the score
        UIHandler.instance.gameScreenHandler.UpdateGameCoinsAndAmmoData(GameController.Instance.userData.totalCoins, GameController.Instance.userData.totalAmmo);

        ammoImgTransform.DOKill(true);
        ammoImgTransform.localScale = totalAmmoInitialSize;
        DOTween.To(() => totalBulletsVariable, x => totalBulletsVariable = x, GameController.Instance.userData.totalAmmo, 0.2f).OnUpdate(()=>
        { 
            if (ammoText != null)
            {
                ammoText.text = totalBulletsVariable.ToString("N0");
            }
        }
        ).OnComplete(() => { });
        

        ammoImgTransform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.1f, 10, 1).SetLoops(3, LoopType.Yoyo).OnComplete(() =>
        {
            if (ammoImgTransform != null)
            {
                ammoImgTransform.localScale = totalAmmoInitialSize;
            }
        });

        // Checked with == so it fires once, since later calls take the count below zero.
        if(ammoUnitCount == 0)
        {
            FindObjectOfType<DialogHandler>().Load_Scene_6();
            FindObjectOfType<PlayerController>()._Locomotion2.Idle();//FindObjectofType property was used here because the images update across many
        }                                                           //Many different scripts. Hence to ease the coding scenario in very particular script and to loosely couple
    }                                                               //Classes I decided to make use of findobjecofType since one can use the same property in an easy way
}
