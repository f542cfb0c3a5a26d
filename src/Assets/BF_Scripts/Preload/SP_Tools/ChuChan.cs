/*
 * Runs a placement-and-camera setup around a dedicated minigame tool, then undoes it when the tool
 * goes away. ToolBegin snaps the tool onto the patient body and saves the camera pose, tool index
 * and in/out state into UIPlaying. It then moves the camera overhead, locks input, pauses bleeding
 * and, in two scenes, turns on culling layer 27. OnDestroy calls ResetPos, which rebuilds the
 * camera and UI from those saved fields, and then restarts bleeding. OnDisable stops the game and
 * the electric sound.
 */
using UnityEngine;

public class ChuChan : ToolInterface
{
	public override void ToolBegin()
	{
		if (OperationCamMov.Instance != null)
		{
			OperationCamMov.Instance.SetMovBackState(false);
		}
		
		// The tool must be placed before the camera move below, because the camera is positioned
		// relative to this tool's new world position.
		SetChuChanPos();
		UIPlaying.Instance.StartChuChanGame();
		if (UITutorial.Instance != null)
		{
			if (DataManager.Instance.isShowAEDTutorial == true)//除颤时不能撤回
				UIPlaying.Instance.toolCancelBoxCollider.enabled = false;
			UITutorial.Instance.ShowHighLightBtn(UITutorial.DisplayBtnType.CTGame, UITutorial.GestureType.Null);
			UITutorial.Instance.backBtn.active = true;
			UITutorial.Instance.HideGesture();
			UITutorial.Instance.ShowNurseLabel(UITutorial.LabelTextType.ChuChanRule);
			UITutorial.Instance.curTutorialStep = UITutorial.TutorialStep.ChuChanRule;
		}
		
		UIPlaying.Instance.canMovCam = false;
		
		// These values must be saved before the camera is overwritten further down. ResetPos
		// restores from them, so saving later would "restore" the overhead pose.
		UIPlaying.Instance.oriCamPos = OperationCamMov.Instance.transform.position;
		UIPlaying.Instance.oriCamEuler = OperationCamMov.Instance.transform.eulerAngles;
		UIPlaying.Instance.oriToolIndex = SelectTool.Instance.ToolIndex;
		UIPlaying.Instance.oriCamPosState = OperationCamMov.Instance.isIn;
		UIPlaying.Instance.SinglePauseBleeding();
		//修改相机的位置和方向来达到更好的效果
		OperationCamMov.Instance.LockFinger();
		OperationCamMov.Instance.transform.position = transform.position + Vector3.up * 7.4f;
		OperationCamMov.Instance.transform.localEulerAngles = new Vector3(90f, 180f, 0f);
		
		// Vector3.Angle is unsigned (0 to 180), so the roll below always turns the same way around
		// the camera's forward axis.
		float toolAngle = Vector3.Angle(OperationCamMov.Instance.transform.up, 
		                                SelectTool.Instance.patientBody.transform.up);
		OperationCamMov.Instance.transform.Rotate(Vector3.forward, toolAngle, Space.Self);
		
		OperationCamMov.Instance.maskGo.active = false;
		UIPlaying.Instance.arrowBoxCollider.enabled = false;
		//AED被用过了
		if (DataManager.Instance.isShowAEDTutorial == false)
			DataManager.Instance.usedAED = true;
		
		//这几种场景下，使用AED时要打开第27层的Culling Mask
		if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.AndroidScenceWithBed ||
		    OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.BattlefiledHospital)
		{
			
			// ORing in 1 << 27 only sets that layer's bit and keeps the other bits; ResetPos
			// clears the same bit.
			Camera.mainCamera.cullingMask |= (1 << 27);
			
		}
	}
	
	private void SetChuChanPos()
	{
		// Parenting to the body makes the stored local pose relative to the patient. Unparenting
		// afterwards keeps the resulting world pose.
		transform.parent = SelectTool.Instance.patientBody.transform;
		transform.localPosition = SelectTool.Instance.chuChanLocalPos;
		transform.localEulerAngles = SelectTool.Instance.chuChanLocalEuler;
		transform.parent = null;
	}
	
	/// <summary>
	/// 重置相机的位置
	/// </summary>
	private void ResetPos()
	{
		// With no camera instance nothing is restored and the UI is left as it is.
		if (OperationCamMov.Instance != null)
			OperationCamMov.Instance.SetMovBackState(true);
		else
			return;
		if (UIPlaying.Instance != null)
		{
			OperationCamMov.Instance.LockFinger();
			
			OperationCamMov.Instance.isIn = UIPlaying.Instance.oriCamPosState;
														
			OperationCamMov.Instance.transform.position = UIPlaying.Instance.oriCamPos;
			OperationCamMov.Instance.transform.eulerAngles = UIPlaying.Instance.oriCamEuler;

			UIPlaying.Instance.shopBtn.GetComponent<BoxCollider>().enabled = true;
			// If the camera was "in" when the game started, the mask path is used instead of
			// unlocking finger input.
			if (UIPlaying.Instance.oriCamPosState == true)
				OperationCamMov.Instance.SetMaskAvalaible();
			else
			    OperationCamMov.Instance.UnlockFinger();
			UIPlaying.Instance.arrowBoxCollider.enabled = true;
			if (OperationCamMov.Instance.isIn == true)
				UIPlaying.Instance.EnableCamMovBtn();
			else
				UIPlaying.Instance.DisableCamMovBtn();
			
			//一定要还原为处理AED之前的cullingmask
			if (OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.AndroidScenceWithBed ||
			    OperationCamMov.Instance.curScence == OperationCamMov.ScenceName.BattlefiledHospital)
			{
				Camera.mainCamera.cullingMask &= ~(1 << 27);
			}
			UIPlaying.Instance.StartTimer();
			UIPlaying.Instance.scrollView.enabled = true;
			UIPlaying.Instance.OnToolCancelBtnClick(null);
			UIPlaying.Instance.UpdateAidBtnState();
			
			UIPlaying.Instance.OnToolCancelBtnClick(null);
		}
	}
	
	private void OnDestroy()
	{
		ResetPos();
		if (SelectTool.Instance != null)
		{
			// usedAED is only set in ToolBegin outside the AED tutorial, so a tutorial run leaves
			// the AED state set to true.
			if (DataManager.Instance.usedAED)
				SelectTool.Instance.SetAEDState(false);
			else
				SelectTool.Instance.SetAEDState(true);
		}
		if (UIPlaying.Instance != null)
		{
			UIPlaying.Instance.canMovCam = true;
			UIPlaying.Instance.arrowBoxCollider.enabled = true;
			UIPlaying.Instance.SingleStartBleeding();
		}
	}
	
	private void OnDisable()
	{
		if (UIPlaying.Instance != null)
			UIPlaying.Instance.StopChuChanGame();
		AudioManager.Instance.StopSound(AudioManager.AudioType.S_Electric2);
	}
}
