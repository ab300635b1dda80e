/*
 * Plays the quest intro banner with the stage and quest names. SetWorldNameAndQuestName stores the
 * names in FFO. Activate, which needs a live instance, starts a coroutine that after 0.1 s writes
 * the names into the texts, shows the animation and later sets the animator's "hidden" flag.
 * Update and the coroutine both end the intro early when the end object becomes active or the HUD
 * screen mode changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class InGameQuestIntro : MonoBehaviour
{
	private static InGameQuestIntro _instance;
	private RectTransform __Trans;
	private GameObject __GObj;

	[SerializeField]
	private GameObject _AnimObj;
	[SerializeField]
	private Text _StageText;
	[SerializeField]
	private Text _QuestText;
	[SerializeField]
	private GameObject _EndObj;
	[SerializeField]
	private Animator _QuestInfoAnim;

	private bool		isInitialized;

	/// <summary>
	/// True while an intro runs. Update clears it when it ends the intro, so the tutorial is told
	/// only once per run.
	/// </summary>
	private bool isUpdate = false;
	private InGameHUD.ScreenModes currentScreenMode;

	public static InGameQuestIntro Instance
	{
		get { return _instance; }
	}

	public RectTransform Trans
	{
		get { if(__Trans==null) { __Trans = GetComponent<RectTransform>(); } return __Trans; }
	}
	private GameObject GObj
	{
		get { if (__GObj == null) { __GObj = gameObject; } return __GObj; }
	}

	public GameObject AnimObj
	{
		get { return _AnimObj; }
	}
	public Text StageText
	{
		get { return _StageText; }
	}
	public Text QuestText
	{
		get { return _QuestText; }
	}
	public GameObject EndObj
	{
		get { return _EndObj; }
	}
	public Animator QuestInfoAnim
	{
		get { return _QuestInfoAnim; }
	}

	void Awake()
	{
		if (_instance != null) {
			Debug.LogError("シングルトンのスクリプト「InGameQuestIntro」が複数存在するようです。");
		}
		_instance = this;
	}

	private IEnumerator Start()
	{
		isInitialized = false;

		currentScreenMode = InGameHUD.CurrentScreenMode;
		isUpdate = true;

		isInitialized = true;
		yield break;
	}

	private void Update()
	{
		if (!isInitialized) {
			return;
		}

		if (isUpdate) {
			// A screen mode change hides the animation and, during a tutorial, reports that the
			// intro has ended.
			if (currentScreenMode != InGameHUD.CurrentScreenMode) {
				AnimObj.SetActive (false);
				AnimObj.SetActive (false);

				isUpdate = false;
				if(IngameTutorialManager.IsTutorial)
				{
					IngameTutorialManager.QuestInfoAnimeEnd();
				}
			}
			currentScreenMode = InGameHUD.CurrentScreenMode;
		}

		if (isUpdate && EndObj.activeSelf) {
			AnimObj.SetActive (false);
			isUpdate = false;
			if(IngameTutorialManager.IsTutorial)
			{
				IngameTutorialManager.QuestInfoAnimeEnd();
			}
		}
	}

	private void OnDestroy()
	{
		if(_instance!=null) {
			Destroy(_instance.gameObject);
		}
		_instance = null;
	}

	public static void SetWorldNameAndQuestName(string _stage, string _quest)
	{
		FFO.CurrentQuestName = _quest;
		FFO.CurrentStageName = _stage;
	}

	public static void Activate()
	{
		_instance.AnimObj.SetActive (false);
		NORVIRIX.CoroutineManager.StartCR (StartQuestIntroCR ());
	}

	private static IEnumerator StartQuestIntroCR()
	{
		yield return new WaitForSeconds (0.1f);

		_instance.StageText.text = FFO.CurrentStageName;
		_instance.QuestText.text = FFO.CurrentQuestName;

		_instance.currentScreenMode = InGameHUD.CurrentScreenMode;
		_instance.AnimObj.SetActive (true);
		_instance.isUpdate = true;
		InGameHUD.ScreenModes currentScreenMode = InGameHUD.CurrentScreenMode;
		// The banner is hidden 5 s after it is shown, unless the loop below ends it first.
		float hideTime = Time.time + 5.0f;

		while(_instance!=null && Time.time < hideTime) {
			if(_instance.EndObj.activeSelf) {
				yield break;
			}

			if (currentScreenMode != InGameHUD.CurrentScreenMode) {
				// Unlike Update, which hides only the animation object, this deactivates the
				// component's whole object.
				_instance.gameObject.SetActive (false);
				yield break;
			}
			currentScreenMode = InGameHUD.CurrentScreenMode;
			yield return null;
		}
		if (_instance == null) {
			yield break;			
		}

		// The loop has already run until hideTime, so this wait is normally zero; Mathf.Max keeps
		// it from going negative.
		yield return new WaitForSeconds (Mathf.Max (0f, hideTime - Time.time));
		_instance.QuestInfoAnim.SetBool ("hidden", true);
	}
}
