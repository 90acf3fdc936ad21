using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine.UI;


public class NativeAds : MonoBehaviour
{
  /// <summary>
  /// Unified UIAd
  /// </summary>
  private UnifiedNativeAd nativeAd;
  /// <summary>
  /// Bool
  /// </summary>
  private bool unifiedNativeAdLoaded;
  /// <summary>
  /// Game Object
  /// </summary>
  public GameObject icon;
  /// <summary>
  /// Text Obj
  /// </summary>
  public Text headlinetxt;
    public Text bodytxt;
  /// <summary>
  /// CTA Text
  /// </summary>
    public Text CallToActionText;
  /// <summary>
  /// Raw Image
  /// </summary>
  [SerializeField] private RawImage imagemainbody;
   [SerializeField] private RawImage imageicon;
   [SerializeField] private RawImage imageadchoice;

  /// <summary>
  /// GO For buttons
  /// </summary>
    public GameObject calltoactionbtnobjectgo;
   public GameObject adchoicebtnobjectgo;
   public GameObject NativePanelgo;
   public static bool isnativeshow;
   private float deltaTime = 0.0f;
   public bool istest;
   [SerializeField] private string id;

   public GameObject nativepanel;
		/// <summary>
		/// The panel starts hidden and a load is requested at once; in test mode id is the test unit,
		/// otherwise the one set in the inspector.
		/// </summary>
		void Start () 
		{
		 NativePanelgo.SetActive(false);
         if (istest) 
              id = "ca-app-pub-3940256099942544/2247696110";

         OnShowNativeAd();
		}


  /// <summary>
  /// Ad Handler
  /// </summary>
   public void OnShowNativeAd()
   {
     AdLoader adLoader=new AdLoader.Builder(id).ForUnifiedNativeAd().Build();
      // Only the loaded event is subscribed; the failure handler below is never attached here.
      adLoader.OnUnifiedNativeAdLoaded += HandleUnifiedNativeAdLoaded;
      adLoader.LoadAd(new AdRequest.Builder().Build());
   }
  

  /// <summary>
  /// HandleAdLoaded
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="args"></param>
    private void HandleUnifiedNativeAdLoaded(object sender, UnifiedNativeAdEventArgs args)
    {

        print("Unified Native ad loaded.");
        this.nativeAd = args.nativeAd;

        this.unifiedNativeAdLoaded = true;
    }
  /// <summary>
  /// HandleFailed To Load
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="args"></param>
    private void HandleNativeAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("Native ad failed to load: " + args.Message);
    }




  /// <summary>
  /// Hide Ad
  /// </summary>
   
   public void Onnativehide()
   {
        NativePanelgo.SetActive(false);
        if (this.nativeAd != null)
            this.nativeAd.Destroy();
        this.nativeAd = null;
   }

    public void Update()
    {
              // Exponential moving average of frame time, weighting each new frame by 0.1.
              deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

         if(isnativeshow)
         {
           nativepanel.SetActive(true);
		   if (unifiedNativeAdLoaded)
        {
        NativePanelgo.SetActive(true);
        // Takes the first main image; an ad with no images leaves it empty.
        this.imagemainbody.texture = this.nativeAd.GetImageTextures().FirstOrDefault();
         this.imageicon.texture = this.nativeAd.GetIconTexture();
       this.imageadchoice.texture = this.nativeAd.GetAdChoicesLogoTexture();
       CallToActionText.text = this.nativeAd.GetCallToActionText();
        bodytxt.text = this.nativeAd.GetBodyText() ?? "";
         headlinetxt.text = this.nativeAd.GetHeadlineText() ?? "";
        // Registering the views lets the SDK track impressions and clicks on them.
        this.nativeAd.RegisterIconImageGameObject(icon);
        this.nativeAd.RegisterAdChoicesLogoGameObject(adchoicebtnobjectgo);
      this.nativeAd.RegisterCallToActionGameObject(calltoactionbtnobjectgo);

        // Cleared so the textures and registration are done once per loaded ad, not every frame.
        this.unifiedNativeAdLoaded = false;
        }
         }

         else
         {
           nativepanel.SetActive(false);
           NativePanelgo.SetActive(false);
           // While hidden this is set again when an ad is held, so the next show repopulates from it.
           unifiedNativeAdLoaded=this.nativeAd != null;
         }

    }



}
