/// <summary>
/// Stage button variant whose click always goes to the brush-up menu, bypassing the lock and
/// forced-option checks.
/// </summary>
public class ObjMenuButtonStageBrushUp : ObjMenuButtonStage
{
    public override void OnClickButton()
    {
        ObjMenuBrushUp.GetInstance().ChangeNext(StageIndex);
    }
}
