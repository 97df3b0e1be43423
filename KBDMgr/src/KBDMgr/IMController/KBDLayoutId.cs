/*
 * Keyboard layout IDs with explicit values, so casting an integer picks the matching member; an
 * unlisted number still casts but has no name.
 */
namespace KBDMgr.IMController
{
  internal enum KBDLayoutId
  {
    USEnglish = 1033,
    BelgianComma = 61470,
    Belgian_French = 2060,
    Arabic102_AZERTY = 61481,
    French = 1036,
    Canadian_French = 4105,
    Canadian_FrenchLegacy = 3084,
    German = 1031,
    GermanIBM = 61458,
    Swiss_German = 2055,
    Italian = 1040,
    Italian142 = 61443,
    Spanish = 1034,
    Spanish_Variation = 61574,
    Latin_American = 2058,
    Turkish_F = 61460,
  }
}
