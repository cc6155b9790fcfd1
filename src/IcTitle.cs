/*
 * Shows a rich-text title loaded from assetPath above its object. Start begins loading, and Update
 * advances a small state machine. A finished load moves to Init, which attaches the asset, sizes
 * its text and marks it Initialized, after which loaded turns true. Text set before the label
 * exists is held and applied in Init, and RefreshTop switches the label's material each frame
 * between a topmost and a normal shader.
 */
using UnityEngine;
using System;
using UObject = UnityEngine.Object;

public class IcTitle : MonoBehaviour {
	/// <summary>
	/// Shared by every title when singleMaterial is set, one per topmost state, created on first
	/// need.
	/// </summary>
	private static Material sharedMaterial;
	private static Material sharedTopMaterial;

	public string assetPath;
	public bool singleMaterial = true;
	public float fontScale = 0.3f;

	protected eInitProcess mLoadingStatus;
	private bool mLoaded;
    protected Transform mCachedTransform;
    protected long mLoaderId;
	private IcRichText mRichText;
    protected UObject mAsset;
    private Camera mainCamera;
	private string tempStr;
	private IcAssetRequest m_assetRequest;
	public bool loadAsync = true;

	public string text
	{
		get { return mRichText != null ? mRichText.text : tempStr; }
		set 
		{ 
			if (mRichText != null) mRichText.text = value;
			else tempStr = value;
		}
	}

	public bool topmost { get; set; }
	
	private void RefreshTop()
	{
		UILabel label = mRichText != null ? mRichText.label : null;
		if (label != null)
		{
			if (singleMaterial)
			{
				Material material = topmost ? sharedTopMaterial : sharedMaterial;
				if (material != null)
				{
					if (label.material != material) label.material = material;
					return;
				}
			}

			Material mat = label.material;
			string shader = topmost ? "Custom/Dynamic Font" : "Unlit/Dynamic Font";
			Shader replace = Shader.Find(shader);
			// In single-material mode a new material is built whenever no shared one exists yet,
			// and is then stored as shared. Otherwise a new one is built only when the label's
			// shader differs from the wanted one.
			if (replace != null && (singleMaterial || mat.shader != replace))
			{
				Material newMat = new Material(replace);
				newMat.CopyPropertiesFromMaterial(mat);
				newMat.shader = replace;
				mRichText.label.material = newMat;
				if (singleMaterial)
				{
					if(topmost)
						sharedTopMaterial = newMat;
					else
						sharedMaterial = newMat;
				}
			}
		}
	}

    public bool loaded
    {
        get
        {
            return mLoaded;
        }
    }

	void Start()
	{
		mCachedTransform = transform;
		StartLoad();
	}

	public Transform cachedTransform
	{
		get
		{
			if(mCachedTransform == null)
				mCachedTransform = transform;
			return mCachedTransform;
		}
	}

	void Update ()
    {
		RefreshTop();
        if(loaded)
            return;
		// These checks run in sequence, so one frame can go from a completed request through Init
		// to loaded.
		if(mLoadingStatus == eInitProcess.loading)//正在加载
		{
			LoopLoad();
		}
		if(mLoadingStatus == eInitProcess.loaded_success)//加载成功
		{
			Init();
		}
        if (mLoadingStatus == eInitProcess.Initialized)
        {
            mLoaded = true;
        }
	}

    void StartLoad()
    {

        if (string.IsNullOrEmpty(assetPath))
        {
            return;
        }
        if (CGameWorld.GetResourceManager().IsLoadAssetBundle()) 
        {
            // Drops the last seven characters of the path before the prefab lookup; this direct
            // load runs only when asset bundles are in use.
            int length = assetPath.Length - 7;
            assetPath = assetPath.Remove(length);
            mAsset = CGameWorld.GetResources().GetPrefab(assetPath);
            Loaded(mAsset);
        }
    }
    
    void LoopLoad()
    {
        if (m_assetRequest != null)
        {
            if (m_assetRequest.status == AssetStatus.Loaded)
            {
                Loaded(m_assetRequest.asset.asset);
                m_assetRequest = null;
            }
            else if (m_assetRequest.status == AssetStatus.Failed)
            {
                mLoadingStatus = eInitProcess.loaded_fail;
                m_assetRequest = null;
            }
        }
    }

    void Loaded(UObject assert)
    {
        mAsset = assert;
        // A null asset marks the load failed, which leaves Update nothing further to do.
        mLoadingStatus = (assert != null) ? eInitProcess.loaded_success : eInitProcess.loaded_fail;
    }
    

	void Init()
	{
		GameObject obj = CUtil.AddChild(gameObject, mAsset as UObject);
		if (obj != null)
		{
			CUtil.SetLayerRecursively(obj, obj.layer);
			mRichText = obj.GetComponent<IcRichText>();
            if (mRichText != null)
            {
                mRichText.enableClick = false;
                mRichText.pivot = UIWidget.Pivot.Bottom;
                mRichText.text = tempStr;

                Transform trans = obj.transform;
                Vector3 scale = mCachedTransform.lossyScale;
                // Divides fontScale by the font size in world units. Font size 20 under a lossy x
                // scale of 0.01 gives 0.2, inverted to 5, times the default 0.3 gives a local
                // scale of 1.5. A non-positive product falls back to fontScale itself.
                float size = mRichText.fontSize * scale.x;
                size = size > 0f ? 1f / size : 1f;
                size *= fontScale;
                Vector3 vScale = new Vector3(size, size, 1f);
                trans.localScale = vScale;
            }
        }
        mainCamera = CGameWorld.GetCameraManager().mainCamera;
        mLoadingStatus = eInitProcess.Initialized;
    }    
}
