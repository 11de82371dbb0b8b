using UnityEngine;

public class UiPanel : MonoBehaviour
{
    /// <summary>
    /// Shared by every panel, and every instance and static method forwards to it, so it must be
    /// assigned before any panel is awakened, destroyed or queried.
    /// </summary>
    public static LobbyController Manager;

    public Vector3 OriginPosition = Vector3.zero;

    private int sortOrder = 23;

    public int SortOrder
    {
        get
        {
            return sortOrder;
        }
        set
        {
            sortOrder = value;
        }
    }

    public virtual void OnParam(object oParam1, object oParam2, object oParam3)
    {
    }

    public virtual void Awake()
    {
        // Sets the position relative to the parent, so a panel left at the default OriginPosition
        // sits at its parent's origin.
        this.gameObject.transform.localPosition = OriginPosition;
    }

    public virtual void OnDestroy()
    {
        // Runs for each destroyed panel, so Manager must still be set when panels are destroyed.
        Manager.Del(this);
    }

    public void Back()
    {
        Manager.Back();
    }

    public void Hide()
    {
        Manager.Hide(this);
    }

    public void Show()
    {
        Manager.Show(this);
    }

    public void AddStack()
    {
        Manager.AddStack(this);
    }

    public void ClearStack()
    {
        Manager.ClearStack();
    }

    public void InputLock(bool bLock)
    {
        Manager.InputLock(bLock);
    }

    public void InputLockEx(bool bLock)
    {
        Manager.InputLockEx(bLock);
    }

    public bool InputDelay(float fDelay = 0.5f)
    {
        // When Manager.msg evaluates true this returns true and requests no delay; otherwise it
        // asks Manager for an fDelay-second delay and returns false.
        if (Manager.msg)
        {
            return true;
        }
        Manager.InputDelay(fDelay);
        return false;
    }

    public virtual bool IsEscape()
    {
        // While any of these seven panels is shown, Escape is ignored here and false is returned.
        if (IsShow("LoadingPanel") || IsShow("MsgPanel") || IsShow("RepositoryPanel") || IsShow("ShopPanel") || IsShow("GuideBookPanel") || IsShow("OptionPanel") || IsShow("ChangeNicknamePanel"))
        {
            return false;
        }
        // GetKeyUp is true only in the frame the key is released.
        return Input.GetKeyUp(KeyCode.Escape);
    }

    public virtual bool IsEscapeTopMenu()
    {
        // Checks only the loading and message panels.
        if (IsShow("LoadingPanel") || IsShow("MsgPanel"))
        {
            return false;
        }
        return Input.GetKeyUp(KeyCode.Escape);
    }

    public static void Show(string panelName)
    {
        Manager.Show(panelName);
    }

    public static void Show(string panelName, object param1, object param2 = null, object param3 = null)
    {
        Manager.Show(panelName, param1, param2, param3);
    }

    public static void UIObject(string panelName)
    {
        // Despite its name, this removes the named panel through Manager.DestroyPanel.
        Manager.DestroyPanel(panelName);
    }

    public static void Hide(string panelName)
    {
        Manager.Hide(panelName);
    }

    public static bool IsShow(string panelName)
    {
        return Manager.IsShow(panelName);
    }
}
