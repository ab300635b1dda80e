/*
 * Runs a sub-menu through a status state machine, where an outside caller invokes CheckStatus
 * repeatedly and each state does its work. INIT runs Init once. FADE runs Fade once, calls
 * MainMenu.MenuSwiting while MainMenu.IsFade is set, and turns UI events back on. EXEC waits for
 * MainMenu.MenuQuitFlag, then runs Exec and moves to EXIT. This class only writes _Status itself
 * for the EXEC to EXIT step.
 */
using UnityEngine;

public class MainSubMenuBase : MonoBehaviour
{
	protected bool isInitialized;

	protected MENUSTATUS	_Status;
	public MENUSTATUS Status { get { return _Status; } }

	/// <summary>
	/// IsInit and IsFade keep Init and Fade from running more than once if CheckStatus keeps being
	/// called in the same state, and nothing here clears them.
	/// </summary>
	bool IsInit = false;
	bool IsFade = false;

	// public ボタンにもついているため、
	protected bool	IsPermitMenuChange	= true;
	protected bool	IsMenuChangeConrimetionEnd	= true;	// メニュー切り替え時確認ウインドウ表示後のメニュー遷移実行用フラグ。

	protected void Initialized()
	{
	}
	
	public void CheckStatus()
	{
		switch(_Status)
		{
			case MENUSTATUS.INIT:
			{
				if(IsInit) break;
				Init();
					IsInit = true;
			}
			break;
			
			case MENUSTATUS.FADE:
			{
				if(IsFade) break;
					IsFade = true;
				Fade();

				if( MainMenu.IsFade ){	MainMenu.MenuSwiting();	}	// fade中では全てのメニューでコールする必要あるため外部で呼ぶ。

				EventSystemUtil.UIEventEnabled = true;
			}
			break;
		
			case MENUSTATUS.EXEC:
			{
				if( MainMenu.MenuQuitFlag)
				{
					Exec();
					// Leaving EXEC right after Exec means Exec runs only on the first call that
					// sees MenuQuitFlag set.
					_Status = MENUSTATUS.EXIT;
				}
			}
			break;
			
			case MENUSTATUS.EXIT:
			break;
		}
	}

	protected virtual void Init()
	{
	}

	protected virtual void Fade()
	{
	}

	protected virtual void Exec()
	{
	}
	
	virtual public void NextTutorialView(MenuTutorialScriptable.ViewInfo _view){}

	protected void MenuClose ()
	{
		// MainMenu is told to leave menu mode before the object is destroyed, and Unity only
		// removes the object at the end of the frame.
		MainMenu.ExitMenuMode (gameObject);
		Destroy (gameObject);
	}

	public bool GetIsPermitMenuChange{ get{ return IsPermitMenuChange; } }
	public bool GetIsMenuChangeConrimetionEnd{ get{ return IsMenuChangeConrimetionEnd; } }

	public void CheckMenuChange()
	{
		MenuChange();
	}

	protected virtual void MenuChange(){}
	public virtual bool MenuReturn(){ return true; }

	// ============================================================================

	// backCamera描画切り替え用（前面描画）
	protected void DisplayBgModel(bool mode, string bgName = "")
	{
		// The root must have an AccessionRes child with a 3D child, and a BackCamera child,
		// because each lookup is dereferenced without a null check.
		GameObject RootObj = gameObject.transform.root.gameObject;
		GameObject ResObj = RootObj.transform.FindChild("AccessionRes").gameObject;

		// backCamera描画切り替え ** SpotLightがバックカメラに描画されるため。せめて今はここでやるしかない。

		RootObj.transform.FindChild("BackCamera").gameObject.SetActive( mode ? false : true );

		// 総当り描画OFFで、見えてもいいものだけON
		GameObject BgModelObj = ResObj.transform.FindChild("3D").gameObject;
		// 全部非表示にして → タイミングに合わせて行動（特に指定ない時全部OFF）
		foreach(Transform child in BgModelObj.transform)
		{
			child.gameObject.SetActive( false );
		}

		// With mode true and bgName "Sky", BackCamera is off and only 3D/Sky is shown; with mode
		// false, BackCamera is on and every 3D child stays hidden.
		if( mode && !string.IsNullOrEmpty(bgName))
		{
			Transform bgTra = BgModelObj.transform.FindChild(bgName);
			if(bgTra != null) bgTra.gameObject.SetActive( true );
		}
	}


}
