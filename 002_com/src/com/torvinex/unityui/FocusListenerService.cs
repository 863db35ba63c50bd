namespace com.torvinex.unityui
{
}
