/// <summary>
/// Notifications are enqueued one at a time, then FinishedAddingNotifications is called.
/// </summary>
public interface INotifications 
{
    //enable notifications
	void Register();
    //clear them all
	void ClearNotifications();
    //create it somewhere and pass to this one
	void EnqueueNotification(NotificationParameters notification );
    //call at the end of foreach
	void FinishedAddingNotifications();
}
