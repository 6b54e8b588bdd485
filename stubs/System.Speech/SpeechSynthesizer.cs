// Stand-in for the System.Speech synthesizer that Mono lacks: it takes the text it is given and stays silent.
using System.Globalization;

namespace System.Speech.Synthesis
{
    public enum VoiceGender { NotSet, Male, Female }

    public enum VoiceAge { NotSet, Adult }

    public enum SynthesizerState { Ready, Speaking }

    public class SpeechSynthesizer
    {
        public int Rate { get; set; }

        public SynthesizerState State => SynthesizerState.Ready;

        public void SelectVoiceByHints(VoiceGender gender, VoiceAge age, int voiceAlternate, CultureInfo culture) { }

        public void SpeakAsync(string textToSpeak) { }
    }
}
