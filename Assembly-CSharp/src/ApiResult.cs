using System;


// class: ApiResult 
// ----------------------
// defines the result of a call.
// added a msg so we can populate user/devs messages if we need to

public class ApiResult{
    bool _succeeded;
    String _msg = string.Empty;

    // property: success 
    public bool Succeeded { get { return _succeeded; } }
    // property: message 
    public String Message { get { return _msg; } }

    /// <summary>
    /// msg is stored as given, so passing null makes Message null despite the empty default.
    /// </summary>
    public ApiResult(bool succeeded,string msg){
        _succeeded = succeeded;
        _msg = msg;
    }
} 
