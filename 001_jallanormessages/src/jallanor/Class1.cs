/*
 * Public class in the jallanor namespace with no members declared.
 */
namespace jallanor {

    public class Class1 {
    }
}
