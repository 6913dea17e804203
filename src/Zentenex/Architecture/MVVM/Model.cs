/*
 * Empty base type for models; it declares no members.
 */
namespace Zentenex.Architecture.MVVM {
    public class Model {}
}
