/// <summary>
/// Each click sends MethodName as a message to every component on TargetObject.
/// </summary>
public class SendMessageOnClickAction : SAOnClickAction
{
    public UnityEngine.GameObject TargetObject;
    public string MethodName;

    protected override void OnClick() {
        // If no component defines MethodName, the message is ignored without error.
        this.TargetObject.SendMessage(this.MethodName, UnityEngine.SendMessageOptions.DontRequireReceiver);
    }
}
