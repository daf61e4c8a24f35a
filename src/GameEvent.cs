/// <summary>
/// Event payload of a name plus optional data. A single extra argument binds to the (string,
/// object) constructor, while two or more are stored together as an object[] in data.
/// </summary>
public class GameEvent {
	public string eventName;
    public object data;

	public GameEvent(){}
	public GameEvent(string name)
	{
	    eventName=name;
	}
	
	public GameEvent(string name,object data)
	{
		eventName=name;
		this.data=data;
	}
	
	public GameEvent(string name,params object[] args)
	{
        eventName = name;
        data = args;
	}
}
