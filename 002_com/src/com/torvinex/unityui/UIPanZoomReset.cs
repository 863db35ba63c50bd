using UnityEngine;

namespace com.torvinex.unityui
{
}
