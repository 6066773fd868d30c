/*
 * Base behaviour for stacked modals, coordinated through the stack in CtrlModal. Open removes the
 * highlight from the current top modal, pushes itself, plays the fade sound, and turns off the
 * menu highlight, chart, navigation touch and pause blur. Close pops itself. If a modal is still
 * underneath, only that modal's highlight comes back; the chart, touch block and blur are restored
 * only when the stack empties, so each Open needs a matching Close.
 */
using UnityEngine;

public class ObjModalBase : ObjMenuBase
{
  public override void Open()
  {
    {
      // ActiveModal is read before PushStack, so it is the modal that was on top until now.
      ObjModalBase objModalBase = CtrlModal.GetInstance().ActiveModal;
      if (null != objModalBase) {
        CtrlMenu.GetInstance().SetEnableActiveMenuHightLight(false, objModalBase.gameObject);
      }
    }

    CtrlModal.GetInstance().PushStack(this);

    base.Open();

    CtrlSound.GetInstance().PlayFade();

    CtrlMenu.GetInstance().SetEnableActiveMenuHightLight(false);

    CtrlChart.GetInstance().Hide(true);

    {
      ObjMenuNavigation objMenuNavigation = ObjMenuNavigation.GetInstance();
      objMenuNavigation.SetOverlayTouchBlock(true);
    }

    {
      CtrlOffScreen ctrlOffScreen = CtrlOffScreen.GetInstance();
      ctrlOffScreen.StartPauseBlur();
    }
  }
  public override void Close()
  {
    base.Close();

    CtrlSound.GetInstance().PlayFade();

    // The pop comes before ActiveModal is read, so the read returns the modal underneath.
    CtrlModal.GetInstance().PopStack();

    {
      ObjModalBase objModalBase = CtrlModal.GetInstance().ActiveModal;
      if (null != objModalBase) {
        CtrlMenu.GetInstance().SetEnableActiveMenuHightLight(true, objModalBase.gameObject);
      } else {
        CtrlMenu.GetInstance().SetEnableActiveMenuHightLight(true);

        CtrlChart.GetInstance().Hide(false);

        {
          ObjMenuNavigation objMenuNavigation = ObjMenuNavigation.GetInstance();
          objMenuNavigation.SetOverlayTouchBlock(false);
        }

        {
          CtrlOffScreen ctrlOffScreen = CtrlOffScreen.GetInstance();
          ctrlOffScreen.EndPauseBlur();
        }
      }
    }
  }
}
