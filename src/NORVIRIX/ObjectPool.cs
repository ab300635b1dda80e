/*
 * Keeps a list of prefab instances under one parent Transform and hands out one whose IsActive
 * flag is false, instantiating another when none is free. InitPool must run before GetObject,
 * since it creates the list. Nothing here sets IsActive or activates the GameObject; whoever takes
 * an object manages both.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORVIRIX
{
	/// <summary>
	/// オブジェクトプール。親と型から実体。
	/// </summary>
	public class ObjectPool<PoolType> where PoolType : PoolableObject
	{
		// 親
		private Transform ObjParent;

		// オブジェクトプール
		private List<PoolType> ObjPool;

		// 現在のプール
		private int CurrentPoolPointer;

		// プールオブジェクトのプレハブ
		private GameObject PoolObjectPrefab
		{
			get; set;
		}

		/// <summary>
		/// コンストラクタ：親、プレハブ
		/// </summary>
		public ObjectPool( Transform _parent, GameObject _prefab ){
			ObjParent = _parent;
			PoolObjectPrefab = _prefab;
		}

		/// <summary>
		/// 初期プールサイズ
		/// </summary>
		private int _InitPoolNum = 5;

		/// <summary>
		/// 初期プールサイズのプロパティ
		/// </summary>
		public int InitPoolNum {
			get {
				return _InitPoolNum;
			}
			set {
				_InitPoolNum = value;
			}
		}

		/// <summary>
		/// 親状態をリセットして初期オブジェクト、GameObject 挿入
		/// 親状態のリセットは、なんか残骸で重複発動して重くするのが嫌なので。（だれでもこの方法でやる）
		/// </summary>
		public void InitPool()
		{
			if ( ObjParent != null )
			{
				// Destroy takes effect at the end of the frame, so old children still exist
				// briefly beside the new ones.
				ObjParent.DestroyAllChildren();
			}

			ObjPool = new List<PoolType>();

			for ( int i = 0; i < InitPoolNum; i++ )
			{
				AddPool();
			}

			CurrentPoolPointer = 0;
		}

		// 子として実体生成
		private PoolType AddPool()
		{
			// The prefab root must carry a PoolType component; each copy is parented without
			// keeping its world position and starts inactive.
			GameObject _newObj = MonoBehaviour.Instantiate( PoolObjectPrefab );
			PoolType _pool = _newObj.GetComponent<PoolType>();

			_pool.Trans.SetParent( ObjParent, false );
			_pool.Trans.localPosition = Vector3.zero;
			_pool.Trans.localRotation = Quaternion.identity;
			_pool.GObj.SetActive( false );

			ObjPool.Add( _pool );

			return _pool;
		}

		// 使ってないやつ
		private PoolType GetAvailable()
		{
			for ( int i = 0; i < ObjPool.Count; i++ )
			{
				// Round-robin starting after the last hit: with 5 objects and pointer 0 it checks
				// 1, 2, 3, 4, then 0.
				CurrentPoolPointer = (CurrentPoolPointer + 1) % ObjPool.Count;

				if( !ObjPool[ CurrentPoolPointer ].IsActive )
				{
					return ObjPool[ CurrentPoolPointer ];
				}
			}

			// Also reached with an empty pool, since the loop does not run; the pointer is left
			// unchanged.
			return AddPool();
		}

		/// <summary>
		/// 使ってないやつ
		/// </summary>
		public PoolType GetObject()
		{
			var _o = GetAvailable();

			return _o;
		}
	}

	/// <summary>
	/// プールするゲームオブジェクトベース
	/// </summary>
	public abstract class PoolableObject : MonoBehaviour
	{
		/// <summary>
		/// トランスフォーム実体
		/// </summary>
		private Transform __Trans;

		/// <summary>
		/// トランスフォームプロパティ
		/// </summary>
		public Transform Trans
		{
			get {
				if ( __Trans == null )
				{
					__Trans = transform;
				}
				return __Trans;
			}
		}

		/// <summary>
		/// ゲームオブジェクト実体
		/// </summary>
		private GameObject __GObj;

		/// <summary>
		/// ゲームオブジェクトプロパティ
		/// </summary>
		public GameObject GObj
		{
			get {
				if ( __GObj == null )
				{
					__GObj = gameObject;
				}
				return __GObj;
			}
		}

		/// <summary>
		/// 有効フラグ
		/// </summary>
		public bool IsActive { get; set; }
	}
}
