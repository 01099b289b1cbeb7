/*
 * Shows a dialogue line on a canvas and, in LateUpdate, either keeps it unrotated or turns it
 * toward the active camera around the vertical axis. ShowLine activates the canvas and starts a
 * coroutine. The coroutine first displays every word scrambled into random 0s and 1s, then reveals
 * the real words one at a time. Close stops that coroutine and hides the canvas.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.Dialogues
{
    public class DialogueDisplay : GameBaseBehaviour
    {
        public bool RotationLocked;
        public bool FaceCamera;
        public Canvas DialogueCanvas;
        public Text DialogueHeader;
        public Text DialogueText;

        private string _line;
        private Coroutine _displayCoroutine;
        private AudioSource _audioSource;

        private void Start()
        {
            DialogueCanvas.gameObject.SetActive( false );
        }

        private void LateUpdate()
        {
            if ( LevelSerializer.IsDeserializing )
            {
                return;
            }

            if ( RotationLocked )
            {
                CachedTransform.rotation = Quaternion.identity;
            }
            else if ( FaceCamera )
            {
                var direction = GameManager.Instance.ActiveCamera.CachedTransform.position -
                                CachedTransform.position;
                // Zeroing Y makes the canvas turn only around the vertical axis, so a camera above
                // the speaker does not tilt the text.
                CachedTransform.rotation = Quaternion.LookRotation( direction.SetY( 0f ) );
            }
        }

        public void ShowLine( string line, float dialogueLineTimeout, AudioSource speakersAudioSource )
        {
            DialogueCanvas.gameObject.SetActive( true );
            _line = line;
            _audioSource = speakersAudioSource;
            _displayCoroutine = StartCoroutine(WordByWord());
        }

        IEnumerator WordByWord()
        {
            var builder = new StringBuilder();

            // Asterisks mark line breaks. They are converted before splitting, so scrambling keeps
            // them and the coded and original arrays have matching word counts.
            string newline = _line.Replace("*", "\n");

            var coded = newline.Split(' ');
            var original = newline.Split(' ');

            for (int word = 0; word < coded.Length; word++)
            {
                var workingString = coded[word].ToCharArray();
                for (int letter = 0; letter < workingString.Length; letter++)
                {
                    if (workingString[letter] != '\n' && workingString[letter] != ' ')
                    {
                        // Each character other than a newline becomes a random 0 or 1, so a
                        // scrambled word keeps its length; "Hello" becomes something like "01101".
                        workingString[letter] = Random.value > 0.5f ? '0' : '1';
                    }
                }
                coded[word] = new string(workingString);
                builder.Append(coded[word]);
                builder.Append(" ");
            }

            DialogueText.text = builder.ToString();

            yield return new WaitForSeconds(0.16f);

            // Every 0.08 s one more word is revealed. For a three-word line, the text shows 1,
            // then 2, then 3 real words, with the rest still coded.
            for (int refreshedWords = 0; refreshedWords < coded.Length; refreshedWords++)
            {
                builder.Clear();
                for (int word = 0; word < coded.Length; word++)
                {
                    if (word <= refreshedWords)
                    {
                        builder.Append(original[word]);
                        builder.Append(" ");
                    }
                    else
                    {
                        builder.Append(coded[word]);
                        builder.Append(" ");
                    }
                }
                DialogueText.text = builder.ToString();

                yield return new WaitForSeconds(0.08f);
            }
        }

        internal void Close()
        {
            if(_displayCoroutine != null)
            {
                StopCoroutine(_displayCoroutine);
            }

            DialogueCanvas.gameObject.SetActive( false );
        }
    }
}
