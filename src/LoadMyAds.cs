/*
 * Shows a house-ad banner fetched from a remote service. The element with idElement 0 starts the
 * fetch when enabled and reads the target link and image URL from the JSON reply. It then loads
 * the image from a local cache file, or downloads and caches it. Clicking it after loading hides
 * its parent and opens the link, while other elements act as close buttons that only hide
 * themselves. Escape and load errors also set FirstAdsScript.isCompleteView.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using MiniJSON;
using System;

public class LoadMyAds : MonoBehaviour {
    public int idElement = 0;
    public static bool isShowAd = false;
    /// <summary>
    /// Static, so the close elements see the main element's load state; clicks before it becomes
    /// true are ignored.
    /// </summary>
    private static bool isLoadedAds = false;

    string linkImage = string.Empty;
    string nameImage = string.Empty;
    private static string linkHTTP = string.Empty;

    private void OnEnable() {
        if (idElement == 0) {
            isShowAd = true;
            StartCoroutine(GetAds());
        }
    }

    void LateUpdate() {
        // Escape closes any element at once, whether or not the ad has loaded.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            FirstAdsScript.isCompleteView = true;
            isShowAd = false;
            this.gameObject.SetActive(false);
        }
    }

    void OnMouseDown() {
        Debug.Log("Mouse Down");
        if (isLoadedAds) {
            FirstAdsScript.isCompleteView = true;
            isShowAd = false;
            if (idElement == 0) {
                transform.parent.gameObject.SetActive(false);
                Application.OpenURL(linkHTTP);
            } else {
                Debug.Log("Đóng ads");
                this.gameObject.SetActive(false);
            }
        } else {
            Debug.Log("Chưa có ads mà");
        }
    }
    IEnumerator GetAds() {
        isLoadedAds = false;
        WWW www = new WWW("http://games.example/manager/index.php/services/loadingads?com=" + Application.bundleIdentifier + "&v=3.0");
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) {
            Debug.LogError(www.error);
            isShowAd = false;
            FirstAdsScript.isCompleteView = true;
            yield break;
        } else {
            try {
                IDictionary dict = Json.Deserialize(www.text) as IDictionary;
                linkHTTP = dict["link"].ToString();
                linkImage = dict["banner"].ToString();

                // The image name is the text between the last slash and the last dot of the URL,
                // so a URL ending in img/banner7.jpg gives banner7; it names the cache file.
                int idFirst = linkImage.LastIndexOf('/');
                int idLast = linkImage.LastIndexOf('.');
                nameImage = linkImage.Substring(idFirst + 1, idLast - idFirst - 1);

                isLoadedAds = true;
                // isLoadedAds is set before the image arrives, so clicks work while the sprite is
                // still loading.
                setPicture();
            } catch (Exception e) {
                Debug.Log(e.ToString());
                FirstAdsScript.isCompleteView = true;
                yield break;
            }
        }
    }

    IEnumerator GetBannerFromServer(string dirPath) {
        WWW www = new WWW(linkImage);
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) {
            Debug.LogError(www.error);
            yield break;
        } else {
            Texture2D texture = www.texture;
            // The sprite is shown straight from the download, and the JPG copy only serves as the
            // cache for later loads.
            this.GetComponent<SpriteRenderer>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            byte[] bytes = texture.EncodeToJPG();
            if (!Directory.Exists(dirPath)) {
                Directory.CreateDirectory(dirPath);
                Debug.Log("Create directory");
            }
            File.WriteAllBytes(dirPath + nameImage + ".jpg", bytes);
        }
    }
    void setPicture() {
        string nameFile = nameImage + ".jpg";
        string dirPath = Application.persistentDataPath + "/cacheAvatar/";
        string path = dirPath + nameFile;
        Debug.Log(path);
        // A cached file with the same name is reused, so a changed image kept under an old name is
        // not fetched again.
        if (File.Exists(path)) {
            Debug.Log("Đã tồn tại banner trong máy");
            StartCoroutine(LoadImgFromLocal("file:///" + path));
        } else {
            StartCoroutine(GetBannerFromServer(dirPath));
            Debug.Log("Chưa có banner trong máy");
        }
    }
    IEnumerator LoadImgFromLocal(string path) {
        WWW imageToLoadPath = new WWW(path);
        yield return imageToLoadPath;
        try {
            this.GetComponent<SpriteRenderer>().sprite = Sprite.Create(imageToLoadPath.texture, new Rect(0, 0, imageToLoadPath.texture.width, imageToLoadPath.texture.height), Vector2.zero);
        } catch (Exception e) {
            Debug.Log(e.Message);
        }
    }
}
