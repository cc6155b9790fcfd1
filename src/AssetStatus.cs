using UnityEngine;

/// <summary>
/// The load state of an asset. It starts at Initial and ends at Loaded or Failed.
/// </summary>
public enum AssetStatus
{
	Initial,	// 初始化
	Loading,	// 加载中
	Loaded,		// 加载完
	Failed,		// 加载失败
}
