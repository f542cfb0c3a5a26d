/*
 * Places a replacement organ. Start finds the old organ by tag, reads the target pose for curOrgan
 * from SelectTool and parks this object at (100, 100, 100). Every fifth frame, Update snaps it
 * onto that pose once it is within judgeDis and canDropNewOrgan is set; when the old organ has a
 * Heart component, it also waits for isCutOff. Snapping finishes the key step, puts away the
 * active tool, plays feedback and removes heartMov and the rigidbody. A negative level index also
 * starts the tutorial coroutine.
 */
using UnityEngine;
using System.Collections;

public class NewHeart : MonoBehaviour
{
	public enum OrganType
	{
		Brain, Heart, Liver, KidneyLeft, KidneyRight, Stomach,
	}
	
    private GameObject oldHeart;
    private Heart heartScript;
    public Vector3 oldHeartPos;
    private Quaternion oldHeartRot;
	private GameObject heartTool;
	public GameObject heartMov;
	private bool heartScriptIsNotNull;
	private bool foundPos;
	public string oldOrganTag;
	public float TarJudgeDistance;
	private float judgeDis;
	public OrganType curOrgan;
	
	void Start () 
	{
		foundPos = false;
		oldHeart = GameObject.FindGameObjectWithTag(oldOrganTag);
		if(oldHeart != null)
		{
		    heartScript = oldHeart.GetComponent<Heart>();
			// When the old organ has no Heart component, this flag stays false, so only
			// canDropNewOrgan and the distance gate placement.
			heartScriptIsNotNull = (heartScript != null);
		}

		GetOrganOriPos(curOrgan);
		transform.position = Vector3.one * 100.0f;
		// The snap radius is at least 3 units: a TarJudgeDistance of 1.5 gives 3, while 5 gives 5.
		judgeDis = Mathf.Max(3.0f, TarJudgeDistance);
	}
	
	private void GetOrganOriPos(OrganType type)
	{
		switch(type)
		{
		case OrganType.Brain:
			oldHeartPos = SelectTool.Instance.brainOriPos;
			oldHeartRot = SelectTool.Instance.brainOriRot;
			break;
			
		case OrganType.Heart:
			oldHeartPos = SelectTool.Instance.heartOriPos;
			oldHeartRot = SelectTool.Instance.heartOriRot;
			break;
		
		case OrganType.KidneyLeft:
			oldHeartPos = SelectTool.Instance.kidneyLOriPos;
			oldHeartRot = SelectTool.Instance.kidneyLOriRot;
			break;
		
		case OrganType.KidneyRight:
			oldHeartPos = SelectTool.Instance.kidneyROriPos;
			oldHeartRot = SelectTool.Instance.kidneyROriRot;
			break;
		
		case OrganType.Liver:
			oldHeartPos = SelectTool.Instance.liverOriPos;
			oldHeartRot = SelectTool.Instance.liverOriRot;
			break;
			
		case OrganType.Stomach:
			oldHeartPos = SelectTool.Instance.stomachOriPos;
			oldHeartRot = SelectTool.Instance.stomachOriRot;
			break;
		}
	}
	
	void Update () 
	{
		// An organ that drops below y = -100 has its gravity turned off and is moved back to the
		// park position.
		if(transform.position.y < -100)
		{
			transform.rigidbody.useGravity = false;
			transform.position = Vector3.one * 100.0f;
		}
		
	    // foundPos makes the snap happen only once; the frame-count check runs the distance test
	    // only on every fifth frame.
	    if(foundPos || (heartScriptIsNotNull && !heartScript.isCutOff) || (Time.frameCount % 5 != 0))
		{
			return;
		}
		
	    if((Vector3.Distance(transform.position, oldHeartPos) < judgeDis) 
		    && (DataManager.Instance.canDropNewOrgan))
	    {
			heartTool = SelectTool.Instance.toolList[SelectTool.Instance.ToolIndex];
			
            transform.position = oldHeartPos;
            transform.rotation = oldHeartRot;
            foundPos = true;
			if(UIPlaying.Instance.expertScript != null)
			{
				UIPlaying.Instance.expertScript.ExpertOptFinish();
			}
            AudioManager.Instance.PlaySound(AudioManager.AudioType.S_DropMeat);
            if (DataManager.Instance.curLevelIndex < 0)
            {
                StartCoroutine(DelayToShowTutorial());
            }
			
			if(gameObject.name == "Heart")
			{
                transform.animation.wrapMode = WrapMode.Loop;
				OrganBase.ChangeLayerRecurvely(gameObject, 0);
                transform.animation.Play();
			}
			else
			{
				// Organs other than the heart take back 5 of LoseHealthVal, the same amount a
				// kidney or lung cut-off adds.
				UIPlaying.Instance.LoseHealthVal -= 5;
			}
			
            transform.parent = null;
            DataManager.Instance.isKeyStepFinish = true;
			
			heartTool.SetActiveRecursively(false);
			SelectTool.Instance.generateList[0].SetToolState(false);
			
			if(DataManager.Instance.curLevelIndex == 0 && UISBTutorial.Instance != null)
			{
				UISBTutorial.Instance.ShowAdvice(0, true, 15, true);
			}
			
			// The world position is converted to screen space, and z is cleared before it is
			// passed to the hook animation.
			Vector3 screenPos = SelectTool.Instance.mainCamera.WorldToScreenPoint(transform.position);
			screenPos.z = 0.0f;
			if(UIPlaying.Instance != null)
			{
			UIPlaying.Instance.PlayHookAnimation(screenPos);
			}
			
			UIPlaying.Instance.OnToolCancelBtnClick(null);
            Destroy(heartMov);
			// Without its rigidbody, physics can no longer move the organ off the snapped pose.
			Destroy(transform.rigidbody);
	    }
	}
    
	/// <summary>
	/// Disables the arrow collider while its tool hides, then re-enables it after 0.2 s and hides
	/// the arrow. One second later, it enables the camera-move button, highlights it and moves the
	/// tutorial on to SelectNeedle.
	/// </summary>
	IEnumerator DelayToShowTutorial()
	{
		UIPlaying.Instance.arrowBoxCollider.enabled = false;
		UIPlaying.Instance.arrowScript.HideToolAuto();
		yield return new WaitForSeconds(0.2f);
		UIPlaying.Instance.arrowBoxCollider.enabled = true;
		UIPlaying.Instance.arrowScript.gameObject.SetActiveRecursively(false);
		
		UITutorial.Instance.HideGesture();
		
        yield return new WaitForSeconds(1.0f);
		UIPlaying.Instance.EnableCamMovBtn();
        UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.GetOut);
        UITutorial.Instance.ShowHighLightBtn(UITutorial.DisplayBtnType.CamMovBtn, UITutorial.GestureType.Click);
        UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.SelectNeedle;
	}
}
