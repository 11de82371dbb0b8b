/// <summary>
/// Exposes int and long properties that read and write through wrapper objects' Value members,
/// while Tally stays a plain field.
/// </summary>
public class ForwardingFacade {
	public int Tally;
	private ProtectedInt _intValue = new ProtectedInt();
	public int IntValue {
	get{return _intValue.Value;}
	set{_intValue.Value=value;}}
	private SecureLong _longValue = new SecureLong();
	public long LongValue {
	get{return _longValue.Value;}
	set{_longValue.Value=value;}}
}
