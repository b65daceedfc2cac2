namespace MEXE02CommonLib.Util
{
    // Named in using directives; it holds no types.
}
