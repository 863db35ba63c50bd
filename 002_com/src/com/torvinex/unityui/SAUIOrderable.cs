namespace com.torvinex.unityui
{
    //////////////////////////////////////////////////////////////////////////////////////////////
    /// @interface SAUIOrderable
    /// @brief An orderable Dialogue Box.
    //////////////////////////////////////////////////////////////////////////////////////////////
    public interface SAUIOrderable
    {
        /// <summary>
        /// Sort order used to stack this dialog against other orderable dialogs.
        /// </summary>
        int UISortOrder { get; }
    }
}
