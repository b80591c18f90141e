/*
 * Downloads asset bundles and builds a pen level from them. DownloadInitial must finish first: it
 * stores the environment bundle, and the pen step takes its prefabs from that bundle. DownloadPen
 * then loads the terrain and creates objects from the records in penData. Update shows the
 * progress of whichever request was started last, and the pen system is switched on a second after
 * the build.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class LoadPen : MonoBehaviour
{
    public TextAsset penData;

    public GameObject initialPanel;
    public GameObject penPanel;
    public GameObject penSystem;

    AssetBundle environment;
    UnityWebRequest request;
    public Text progressText;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // downloadProgress runs from 0 to 1, so 0.4567 is shown as "Progress 45.67%".
        if(request!=null)
            progressText.text = "Progress "+(request.downloadProgress*100f).ToString("F2")+"%";
        else
            progressText.text = "Download not started";
    }

    public void DownloadInitial()
    {
        StartCoroutine(DownloadAsync());
    }

    IEnumerator DownloadAsync()
    {
        string uri = "https://bundles.example/assetbundles/test/environment";

        // A CRC of 0 makes UnityWebRequestAssetBundle skip the checksum check.
        request = UnityWebRequestAssetBundle.GetAssetBundle(uri, 0);
        yield return request.SendWebRequest();
         environment = DownloadHandlerAssetBundle.GetContent(request);

        if (environment == null)
        {
            Debug.Log("Failed to load Asset Bundle ");
            yield break;
        }
        // The panels are swapped only when the bundle loaded, so the pen download can't be picked
        // before the environment exists.
        initialPanel.SetActive(false);
        penPanel.SetActive(true);
    }

    IEnumerator DownloadPenAsync()
    {
        string uri = "https://bundles.example/assetbundles/test/pen1";

        request = UnityWebRequestAssetBundle.GetAssetBundle(uri, 0);
        yield return request.SendWebRequest();
        AssetBundle penBundle = DownloadHandlerAssetBundle.GetContent(request);

        if (penBundle == null)
        {
            Debug.Log("Failed to load Asset Bundle ");
            yield break;
        }

       

        GameObject terrain = penBundle.LoadAsset<GameObject>("Surface");
        Instantiate(terrain);
        // Records are separated by '~'. Each one is a JSON object with a prefab name and a list of
        // transforms.
        string[] objectJsons = penData.text.Split('~');
        foreach (string objectJson in objectJsons)
        {
            Debug.Log("Json is " + objectJson);
            CommonObject commonObj = JsonUtility.FromJson<CommonObject>(objectJson);
            Debug.Log("Loading now " + commonObj.prefabName);

            GameObject testobj = environment.LoadAsset<GameObject>(commonObj.prefabName);
            Debug.Log("Test object " + testobj);
            foreach (JsonTransform t in commonObj.transforms)
            {
                // One instance is made per transform. The values are set while the object has no
                // parent, so they act as world values. SetParent keeps the world pose by default.
                GameObject g = Instantiate(testobj);
                g.transform.localPosition = t.localPosition.ToVector3();
                g.transform.localScale = t.localScale.ToVector3();
                g.transform.localEulerAngles = t.localEulerAngles.ToVector3();
                g.transform.SetParent(transform);
            }
        }

        penPanel.SetActive(false);
        // StartGame runs after one second, once the pen panel has been hidden.
        Invoke("StartGame",1f);
    }

    public void DownloadPen()
    {
        StartCoroutine(DownloadPenAsync());
    } 

    void StartGame()
    {
        penSystem.SetActive(true);
    }

}
