/*
 * Bindable view model for an audio player page. It exposes position, length and title as text,
 * plus seven commands. Every property raises change notification only when its value actually
 * changes. The constructor fills the text properties and creates each command bound to its
 * matching private handler.
 */
using Prism.Commands;
using Prism.Mvvm;

namespace MelriTix.Core.Controls.ViewModels
{
    public class AudioPageViewModel : BindableBase
    {
        /// <summary>
        /// Held as display text such as "2:36" rather than as a numeric time, so nothing here
        /// computes, parses or validates it.
        /// </summary>
        private string position;
        public string Position
        {
            get => position;
            set
            {
                // Returning early on an equal value avoids a PropertyChanged event, and so a
                // needless binding refresh. String == compares contents, not references.
                if (position == value)
                    return;

                position = value;
                // Prism's RaisePropertyChanged fills in the caller's member name, here Position,
                // through CallerMemberName, so no name string is passed.
                RaisePropertyChanged();
            }
        }


        private string maxPosition;
        public string MaxPosition
        {
            get => maxPosition;
            set
            {
                if (maxPosition == value)
                    return;

                maxPosition = value;
                RaisePropertyChanged();
            }
        }

        private string title;
        public string Title
        {
            get => title;
            set
            {
                if (title == value)
                    return;

                title = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Commands have notifying setters, so a command replaced after construction is picked up
        /// by any control bound to it.
        /// </summary>
        private DelegateCommand loopCommand;
        public DelegateCommand LoopCommand
        {
            get => loopCommand;
            set
            {
                // DelegateCommand has no value equality, so == compares references and any new
                // instance passes this guard and notifies.
                if (loopCommand == value)
                    return;

                loopCommand = value;
                RaisePropertyChanged();
            }
        }

        private DelegateCommand randomCommand;
        public DelegateCommand RandomCommand
        {
            get => randomCommand;
            set
            {
                if (randomCommand == value)
                    return;

                randomCommand = value;
                RaisePropertyChanged();
            }
        }

        private DelegateCommand unLikeCommand;
        public DelegateCommand UnLikeCommand
        {
            get => unLikeCommand;
            set
            {
                if (unLikeCommand == value)
                    return;

                unLikeCommand = value;
                RaisePropertyChanged();
            }
        }

        private DelegateCommand previousCommand;
        public DelegateCommand PreviousCommand
        {
            get => previousCommand;
            set
            {
                if (previousCommand == value)
                    return;

                previousCommand = value;
                RaisePropertyChanged();
            }
        }

        private DelegateCommand playPauseCommand;
        public DelegateCommand PlayPauseCommand
        {
            get => playPauseCommand;
            set
            {
                if (playPauseCommand == value)
                    return;

                playPauseCommand = value;
                RaisePropertyChanged();
            }
        }

        private DelegateCommand nextCommand;
        public DelegateCommand NextCommand
        {
            get => nextCommand;
            set
            {
                if (nextCommand == value)
                    return;

                nextCommand = value;
                RaisePropertyChanged();
            }
        }

        private DelegateCommand likeCommand;
        public DelegateCommand LikeCommand
        {
            get => likeCommand;
            set
            {
                if (likeCommand == value)
                    return;

                likeCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Assigning through the properties rather than the fields raises PropertyChanged for each
        /// one. Bindings attach only after construction, so they read the final values.
        /// </summary>
        public AudioPageViewModel()
        {
            Position = "2:36";
            MaxPosition = "5:12";
            Title = "Benny Mayengani";

            // A DelegateCommand built without a canExecute delegate always reports itself
            // executable, so bound buttons stay enabled.
            LoopCommand = new DelegateCommand(OnLoopCommand);
            RandomCommand = new DelegateCommand(OnRandomCommand);
            UnLikeCommand = new DelegateCommand(OnUnLikeCommand);
            PreviousCommand = new DelegateCommand(OnPreviousCommand);
            PlayPauseCommand = new DelegateCommand(OnPlayPauseCommand);
            NextCommand = new DelegateCommand(OnNextCommand);
            LikeCommand = new DelegateCommand(OnLikeCommand);
        }

        private void OnLikeCommand()
        {
        }

        private void OnPlayPauseCommand()
        {
        }

        private void OnNextCommand()
        {
        }

        private void OnPreviousCommand()
        {
        }

        private void OnUnLikeCommand()
        {
        }

        private void OnRandomCommand()
        {
        }

        private void OnLoopCommand()
        {
        }
    }
}
