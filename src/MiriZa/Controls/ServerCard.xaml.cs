/*
 * One card per server. Update stores the server and shows its name, and SetStatus colours the dot
 * and text from a polled status. A click raises Activated for the owner to handle, and the card
 * itself does no navigation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MiriZa.Services;

namespace MiriZa.Controls
{
    // Карточка сервера в сетке: имя и онлайн-статус, по нажатию — раздел сервера.
    public partial class ServerCard : UserControl
    {
        public ServerCard(ServerInfo server)
        {
            InitializeComponent();
            Update(server);
        }

        public event EventHandler Activated;

        public ServerInfo Server { get; private set; }

        public void Update(ServerInfo server)
        {
            Server = server;
            NameText.Text = server.Name;
        }

        // null — статус неизвестен.
        public void SetStatus(ServerStatus status)
        {
            // For example, Online with Players 12 shows a green dot and the count 12, while an
            // offline status shows red with no player count.
            if (status == null)
            {
                StatusDot.Fill = Brushes.Gray;
                StatusText.Text = "Статус неизвестен";
            }
            else if (status.Online)
            {
                StatusDot.Fill = Brushes.LimeGreen;
                StatusText.Text = "Онлайн, игроков: " + status.Players;
            }
            else
            {
                StatusDot.Fill = Brushes.IndianRed;
                StatusText.Text = "Офлайн";
            }
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            Activated?.Invoke(this, EventArgs.Empty);
        }
    }
}
