/*
 * Wraps a button that ActivityBridge holds under an integer id. The constructor takes a fresh id
 * from a static counter, asks the bridge to create the button, then registers the instance with
 * ButtonScope. Each setter stores its value locally before sending it to the bridge under that id,
 * so the getters report what was last sent. Clicks arrive through FireClickAction, which runs
 * onClick.
 */
using UnityEngine;

public class PlusButton{
    private readonly int id;
    private TextAnchor gravity=TextAnchor.MiddleCenter;
    private bool    visible=true;
    private int     positionX;
    private int     positionY;
    /// <summary>
    /// Starts as a no-op, so FireClickAction works before any handler is assigned.
    /// </summary>
    public System.Action onClick=()=>{};
    public  PlusButton(string name, Alignment alignment, Phase phase){
        // The id is taken first because the bridge call below needs it.
        id=NextId;
        ActivityBridge.createPlusButton(id, name, (int) alignment, (int) phase);
        MonoSingleton<ButtonScope>.LegacyInstance.RegisterButton(this);
    }
    private static int idCounter;

    /// <summary>
    /// Increments before returning, so the first id is 1 and each read uses up a number.
    /// </summary>
    private static int NextId {
        get{
            idCounter++;
            return idCounter;
        }
    }
    public void Refresh(){
        ActivityBridge.refresh(id);
    }
    public int Id{
        get{return id;}
    }
    public bool Visible => visible;
    public int PositionY => positionY;
    public TextAnchor Gravity => gravity;
    public int PositionX => positionX;
    public int GravityWeight0 {
        get{
            switch(gravity){
                case TextAnchor.LowerCenter:return 81;
                case TextAnchor.LowerLeft:return 83;
                case TextAnchor.LowerRight:return 85;
                case TextAnchor.MiddleCenter:return 17;
                case TextAnchor.MiddleLeft:return 19;
                case TextAnchor.MiddleRight:return 21;
                case TextAnchor.UpperCenter:return 49;
                case TextAnchor.UpperLeft:return 51;
                case TextAnchor.UpperRight:return 53;
            }
            // Reached only for values outside the nine anchors listed above.
            return 48;
        }
    }
    public void FireClickAction(){
        onClick();
    }
    public void SetGravity(TextAnchor anchor){
        gravity=anchor;
        // The field is set first because GravityWeight0 reads it to pick the weight that is sent.
        ActivityBridge.setGravity(GravityWeight0, id);
    }
    public void SetPosition(int x, int y){
        positionX=x;
        positionY=y;
        ActivityBridge.setPosition(positionX, positionY, id);
    }

    public void Show(){
        visible=true;
        ActivityBridge.show(id);
    }
    public void Hide(){
        visible=false;
        ActivityBridge.hide(id);
    }


}
