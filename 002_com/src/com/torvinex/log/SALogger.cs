
namespace com.torvinex.log
{
}
