// Placeholder, not the real thing: the --certificate job fills IntTypeAutomatonPredicate.Invoke
// and deletes this file. Nothing constructs the class yet; it stands here only so that
// Program.cs compiles.
public static partial class Program {
    internal partial class IntTypeAutomatonPredicate {
        public override bool Invoke(ModelCheckLib.IntTypeADT.IntType t) {
            throw new System.NotImplementedException("IntTypeAutomatonPredicate");
        }
    }
}
