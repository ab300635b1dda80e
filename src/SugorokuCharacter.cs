/*
 * Wraps one sugoroku board character. UnitData pairs the unit's master data with its built
 * CharacterBuilder, and the methods drive that object's Animator by setting the bool parameters
 * named by the four static properties. IsPlayRun and IsPlayJoy switch one state on and the others
 * off, their false branches fall back to idle, and Terminate destroys the character's GameObject.
 */
using UnityEngine;
using FFO_LocalMaster;

public class SugorokuCharacter
{
    //アニメーター　ステータス:Home
    public static string Home
    {
        get
        {
            return "home";
        }
    }

    //アニメーター　ステータス:Idle
    public static string Idle
    {
        get
        {
            return "set_idle";
        }
    }

    //アニメーター　ステータス:Run
    public static string Run
    {
        get
        {
            return "sug_run";
        }
    }

    //アニメーター　ステータス:Joy
    public static string Joy
    {
        get
        {
            return "set_joy";
        }
    }
    private UnitData _Unit = new UnitData();
    public UnitData Unit
    {
        get{ return _Unit; }
    }

    //ユニット情報 FFO_LocalData/unitsUnitからコピー
    public class UnitData
    {
        public unitsUnit LocalData;//ユニットデータ
        public CharacterBuilder Chara;//ユニット本体

        //アニメーションをさせながら表示非表示に設定
        public void SetShow(bool _enable)
        {
            // The object is activated first, and InitAnimation runs only when showing; hiding
            // leaves the animation untouched.
            Chara.gameObject.SetActive(_enable);
			if( _enable == true )
			{
				Chara.InitAnimation();
			}
		}
    }

    //-------------------------------

    /// <summary>
    /// 走るアニメーションを始めるメソッド
    /// また止まるアニメーションが途中でOffに変わるので、OnにしたらOnのままになるように変更
    /// </summary>
    /// <param name="_isPlayRun">If set to <c>true</c> is play run.</param>
    public void IsPlayRun(bool _isPlayRun)
    {
        // A null Chara throws NullReferenceException, which is swallowed, so the call then does
        // nothing. The false branch leaves Joy as it was.
        try
        {
            var _animator = Unit.Chara.GetComponent<Animator>();
            if (_isPlayRun)
            {
                _animator.SetBool(Run, true);
                _animator.SetBool(Joy, false);
                _animator.SetBool(Idle, false);
                _animator.SetBool(Home, false);
            }
            else
            {
                _animator.SetBool(Run, false);
                _animator.SetBool(Idle, true);
                _animator.SetBool(Home, false);
            }
        }
        catch(System.NullReferenceException)
        {
        }
    }

    public void IsPlayIdle()
    {
        // Unlike the other two methods, nothing is caught here, so a null Chara throws; Run and
        // Joy are left unchanged.
        var _animator = Unit.Chara.GetComponent<Animator>();
        _animator.SetBool(Idle, true);
        _animator.SetBool(Home, false);
    }

    /// <summary>
    /// 喜び始める・やめる
    /// </summary>
    public void IsPlayJoy(bool _isPlayJoy)
    {
        // Mirror of IsPlayRun with Joy and Run swapped; its false branch leaves Run as it was.
        try
        {
            var _animator = Unit.Chara.GetComponent<Animator>();
            if (_isPlayJoy)
            {
                _animator.SetBool(Joy, true);
                _animator.SetBool(Run, false);
                _animator.SetBool(Idle, false);
                _animator.SetBool(Home, false);
            }
            else
            {
                _animator.SetBool(Joy, false);
                _animator.SetBool(Idle, true);
                _animator.SetBool(Home, false);
            }
        }
        catch(System.NullReferenceException)
        {
        }
    }

    /// <summary>
    /// ユニットを破壊する時に使う
    /// ※コルーチンなどを使っていると止まない場合がある
    /// </summary>
    public void Terminate()
    {
        // Unit.Chara is not cleared, so it still refers to the destroyed object afterwards.
        if(Unit.Chara != null)
            GameObject.Destroy(Unit.Chara.gameObject);
    }

    /// <summary>
    /// ユニットの位置を取得する
    /// </summary>
    /// <returns>The transform.</returns>
    public Transform GetTransform()
    {
        // Throws when Chara is null.
        return Unit.Chara.transform;
    }
}
