using com.torvinex.common.log;

namespace com.torvinex.log
{
}
