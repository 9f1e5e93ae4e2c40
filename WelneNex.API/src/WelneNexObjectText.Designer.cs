namespace WelneNex.API {

    internal class WelneNexObjectText {
        public WelneNexObjectText() {
        }
    }
}
