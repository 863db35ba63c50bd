using UnityEngine;

namespace com.torvinex.commons
{
}
