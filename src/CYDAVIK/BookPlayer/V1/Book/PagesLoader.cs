/*
 * Fills the page RawImage containers and the front cover with textures for a given flip count.
 * Flip n shows page 2n-1 on the left and 2n on the right, and flip 0 shows only page 0 on the
 * right. Textures are requested by file name from BookContentManager and arrive through callbacks.
 * Each page's textures are recorded in m_textures, which ClearUnusedTextures trims to pages near
 * the current one. SetBookData must be called before any load.
 */
namespace CYDAVIK.BookPlayer.V1.Book
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	
	using CYDAVIK.BookPlayer.V1.AssetBundle;
	using CYDAVIK.BookPlayer.V1.Audio;
  using CYDAVIK.BookPlayer.V1.Animation;
  using CYDAVIK.BookPlayer.V1.JSON;
  using CYDAVIK.BookPlayer.V1.Utils;

	public class PagesLoader : MonoBehaviour
	{
		public GameObject m_pageLeft;
    public GameObject m_pageLeftNew;
    public GameObject m_pageLeftAnimated;
		public GameObject m_pageRight;
    public GameObject m_pageRightNew;
    public GameObject m_pageRightAnimated;
    public GameObject m_coverContentsFront;

    private JsonBook m_bookData;
    
    /// <summary>
    /// The PageTextures entry is stored at once, and its fields are filled later as the texture
    /// callbacks fire.
    /// </summary>
    private Dictionary<JsonPage, PageTextures> m_textures = new Dictionary<JsonPage, PageTextures>();

    private class PageTextures {
      public Texture image;
      public Texture text;
    }

  
    public void SetBookData(JsonBook p_bookData) {
       m_bookData = p_bookData;
    }

    /// <summary>
    /// Prepares the containers for a cover flip: flip 0 uses pages 0 to 2, any other flip the last
    /// three pages. Forward puts the turning page on the right animated container, backward on the
    /// left one, and a null page hides its container.
    /// </summary>
    public void LoadFowardCover(int p_flipCount, PageFlipAnimator.ePageDirection direction)
    {
      if (direction == PageFlipAnimator.ePageDirection.FOWARD)
      {
        if (p_flipCount == 0)
        {
          LoadPageImage(m_pageRightAnimated, m_bookData.GetPageByPageNumber(0));
          LoadPageImage(m_pageLeft, m_bookData.GetPageByPageNumber(1));
          LoadPageImage(m_pageRight, m_bookData.GetPageByPageNumber(2));
          LoadPageImage(m_pageLeftNew, null);
        }
        else
        {
          LoadPageImage(m_pageRightAnimated, m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 2));
          LoadPageImage(m_pageLeft, m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 1));
          LoadPageImage(m_pageLeftNew, m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 3));
          LoadPageImage(m_pageRight, null);

        }
      }
      else
      {
        if (p_flipCount == 0)
        {
          LoadPageImage(m_pageLeftAnimated, m_bookData.GetPageByPageNumber(1));
          LoadPageImage(m_pageRight, m_bookData.GetPageByPageNumber(0));
          LoadPageImage(m_pageRightNew, m_bookData.GetPageByPageNumber(2));
          LoadPageImage(m_pageLeft, null);
        }
        else
        {
          LoadPageImage(m_pageLeftAnimated, m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 1));
          LoadPageImage(m_pageRight, m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 2));
          LoadPageImage(m_pageLeft, m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 3));
        }
      }
    }

    /// <summary>
    /// Shows the resting spread. Example: flip 3 loads page 5 on the left and page 6 on the right.
    /// Flip 0 hides the left page and puts page 0 on both the right page and the cover.
    /// </summary>
    public void LoadCurrentPagesByFlipCount(int p_flipCount) {
      
      if(p_flipCount == 0) {
        LoadPageImage(m_pageLeft, null);
        LoadPageImage(m_pageRight, m_bookData.GetPageByPageNumber(0));
        LoadPageImage(m_coverContentsFront, m_bookData.GetPageByPageNumber(0), true);
      } else {
        LineCutterShaderUtils.ResetLineCutterShader(m_pageLeft.GetComponent<RawImage>().materialForRendering, true);
        LineCutterShaderUtils.ResetLineCutterShader(m_pageRight.GetComponent<RawImage>().materialForRendering, true);

        LoadPageImage(m_pageLeft, m_bookData.GetPageByPageNumber(p_flipCount * 2 - 1));
        LoadPageImage(m_pageRight, m_bookData.GetPageByPageNumber(p_flipCount * 2));
      }

      // currentpage is 2n-1, so flip 0 passes -1.
      ClearUnusedTextures(p_flipCount * 2 - 1);
    }

    /// <summary>
    /// First hides all four transition containers, so only the ones loaded below show. Example for
    /// flip 2: forward puts page 3 on the right animated container and page 4 on the right new one,
    /// and backward puts page 4 on the left animated container and page 3 on the left new one.
    /// </summary>
    public void LoadNewPagesByFlipCount(int p_flipCount, PageFlipAnimator.ePageDirection direction) {
     
      LoadPageImage(m_pageRightNew, null);
      LoadPageImage(m_pageLeftAnimated, null);
      LoadPageImage(m_pageLeftNew, null);
      LoadPageImage(m_pageRightAnimated, null);

      if (p_flipCount == 0)
      {
        if (direction == PageFlipAnimator.ePageDirection.FOWARD)
        {
          LoadPageImage(m_pageLeft, null);
          LoadPageImage(m_pageRight, null);
          LoadPageImage(m_pageRightAnimated, m_bookData.GetPageByPageNumber(0));
          LoadPageImage(m_pageLeftNew, m_bookData.GetPageByPageNumber(1));
          LoadPageImage(m_pageRightNew, m_bookData.GetPageByPageNumber(2));
        }
        else
        {
          LoadPageImage(m_pageRightNew, m_bookData.GetPageByPageNumber(0));
          LoadPageImage(m_pageLeftAnimated, m_bookData.GetPageByPageNumber(1));
          LoadPageImage(m_pageRight, m_bookData.GetPageByPageNumber(2));
          LoadPageImage(m_pageLeft, null);
        }
      }
      else
      {

        if (direction == PageFlipAnimator.ePageDirection.FOWARD)
        {
          LoadPageImage(m_pageRightAnimated, m_bookData.GetPageByPageNumber(p_flipCount * 2 - 1));
          LoadPageImage(m_pageRightNew, m_bookData.GetPageByPageNumber(p_flipCount * 2));
        }
        else
        {
          LoadPageImage(m_pageLeftAnimated, m_bookData.GetPageByPageNumber(p_flipCount * 2));
          LoadPageImage(m_pageLeftNew, m_bookData.GetPageByPageNumber(p_flipCount * 2 - 1));
        }
      }

      ClearUnusedTextures(p_flipCount * 2 - 1);
    }
    
    /// <summary>
    /// A null page hides the container and records nothing. Otherwise the image, and any text
    /// overlay on child "PageTxt", are requested by name.
    /// </summary>
    public void LoadPageImage(GameObject p_pageContainer, JsonPage p_page, bool p_frontCover = false) {
    
      if(p_page == null) {
        p_pageContainer.SetActive(false);
        return;
      }
      
 
      String imgURL = p_page.ImgUrl;
      
      // The last four characters are dropped, and after splitting on '/' only the final segment is
      // used as the texture name.
      imgURL = imgURL.Remove(imgURL.Length - 4);

      p_pageContainer.SetActive(true);

      PageTextures textures = new PageTextures();

      if(p_page.Text_ImgUrl != string.Empty) {
        String imgTextURL = p_page.Text_ImgUrl;
        imgTextURL = imgTextURL.Remove(imgTextURL.Length - 4);
        GameObject pageTextContainer = p_pageContainer.transform.FindChild("PageTxt").gameObject;
        string[] textureName = imgTextURL.Split ('/');
        BookContentManager.instance.GetTexture(textureName[textureName.Length - 1], (p_texture) => {
          p_texture.wrapMode = TextureWrapMode.Clamp;
          pageTextContainer.GetComponent<RawImage>().texture = p_texture;
          textures.text = p_texture;
        });

        pageTextContainer.SetActive(true);
      } else if (!p_frontCover){
        p_pageContainer.transform.FindChild("PageTxt").gameObject.SetActive(false);
      }

      string[] page = imgURL.Split ('/');
      BookContentManager.instance.GetTexture(page[page.Length - 1], (p_texture) => {
        p_pageContainer.GetComponent<RawImage>().texture = p_texture;
        textures.image = p_texture;
      });

      // Overwrites any earlier entry for the same page, before either callback has run.
      m_textures[p_page] = textures;
    }

    /// <summary>
    /// Returns the bounding box of every highlight box. The minimums start at 1000, so with no
    /// boxes the result is Rect(1000, 1000, -1000, -1000).
    /// </summary>
    private Rect GetTextRect(JsonHilight[] highlightArray){
      int min_X = 1000;
      int min_Y = 1000;
      int max_X = 0;
      int max_Y = 0;

      foreach(JsonHilight p_highlight in highlightArray) {
        foreach(JsonBox p_box in p_highlight.Boxes) {
          if(p_box.X < min_X) {
            min_X = p_box.X;
          }
          if(p_box.Y < min_Y) {
            min_Y = p_box.Y;
          }
          if(p_box.X + p_box.Width > max_X) {
            max_X = p_box.X + p_box.Width;
          }
          if(p_box.Y + p_box.Height > max_Y) {
            max_Y = p_box.Y + p_box.Height;
          }
        }
      }

      return new Rect(min_X, min_Y, max_X - min_X, max_Y - min_Y);
    }
    
    // To guarantee that we're not running out of memory on low-end devices we unload
    // the textures that's currently not being viewed by the reader.
    private void ClearUnusedTextures(int currentpage) {

      List<JsonPage> toClear = new List<JsonPage>();
      
      foreach(KeyValuePair<JsonPage, PageTextures> pair in m_textures) {
        int index = GetIndexOfPage(pair.Key);
        
        // Only unload images that's not visible in the currently open pages.
        if(index > 1 && index < m_bookData.Pages.Length - 2 && Mathf.Abs(currentpage - index) > 4) {
          if(pair.Value.image != null) {
            Resources.UnloadAsset(pair.Value.image);
          }
          
          if(pair.Value.text != null) {
            Resources.UnloadAsset(pair.Value.text);
          }
          
          toClear.Add(pair.Key);
        }
      }
      
      // Removal happens after the loop because the dictionary cannot change while it is
      // enumerated.
      foreach(JsonPage page in toClear) {
        m_textures.Remove(page);
      }
    }

    /// <summary>
    /// Linear search by equality; returns -1 if the page is not in the book.
    /// </summary>
    private int GetIndexOfPage(JsonPage p_page) {
    
      for(int i = 0; i < m_bookData.Pages.Length; i++) {
        if(m_bookData.Pages[i] == p_page) {
          return i;
        }
      }
      
      return -1;
    }

    /// <summary>
    /// Detaches textures from all seven containers and forgets the tracked pages, without calling
    /// UnloadAsset.
    /// </summary>
    void OnDestroy () {
      m_pageLeft.GetComponent<RawImage>().texture = null;
      m_pageLeftAnimated.GetComponent<RawImage>().texture = null;
      m_pageLeftNew.GetComponent<RawImage> ().texture = null;
      m_pageRight.GetComponent<RawImage>().texture = null;
      m_pageRightAnimated.GetComponent<RawImage>().texture = null;
      m_pageRightNew.GetComponent<RawImage> ().texture = null;
      m_coverContentsFront.GetComponent<RawImage>().texture = null;
      m_textures.Clear ();
    }
	}
}
