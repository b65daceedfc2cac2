namespace MEXE02CommonLib.Def
{
    // Named in using directives; it holds no types.
}
