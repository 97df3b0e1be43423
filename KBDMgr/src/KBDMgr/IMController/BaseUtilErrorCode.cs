/*
 * Utility result codes; FAILED is 0, so a default value reads as failure.
 */
namespace KBDMgr.IMController
{
  public enum BaseUtilErrorCode
  {
    FAILED,
    SUCCESS,
    DLL_NOT_FOUND,
    DLL_EXCEPTION,
    REGISTRY_PATH_NOT_FOUND,
    DLL_METHOD_NOT_FOUND,
  }
}
