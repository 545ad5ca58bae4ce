using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using Akavache;
using MelriTix.Core.Controls;
using MelriTix.Core.Controls.Views;
using MelriTix.Core.Models;
using MelriTix.Core.Repositories;
using MelriTix.Core.Services;
using MelriTix.Modules.Libraries.Options;
using Unity;
using Xamarin.Forms;
using Xunit;

namespace RenvaNo.Tests.Libraries
{
    /// <summary>The libraries' jobs (issues 10 and 11), each done on the phone stand-in against the backend stand-in.</summary>
    [Collection("Preferences")]
    public class LibraryJobTests
    {
        /// <summary>The list rows of the screen, each as its texts (icons left out) joined by " · ", joined by "|".</summary>
        private static string Rows(string screen) =>
            string.Join("|", screen.Split('\n').Where(l => l.TrimStart().StartsWith("row "))
                .Select(l => string.Join(" · ", l.Split(':', 2)[1].Split('·').Select(t => t.Trim()).Where(t => t.Length > 1))));

        private static int Images(string screen) => screen.Split('\n').Count(l => l.Contains("image: http"));

        [Fact]
        public void The_root_contents_are_home_tiles_that_open_the_page_their_type_calls_for()
        {
            using (var session = new LibrariesSession())
            {
                var home = session.DoUntil("screen", "] News");
                Assert.Contains("] Conference documents", home);
                Assert.Contains("] Gallery", home);
                Assert.DoesNotContain("Speaker slides", home);

                session.DoUntil("tap Conference documents", "Welcome video");
                var folder = session.Do("screen");
                Assert.Contains("== Conference documents ==", folder);
                Assert.Equal("Speaker slides|Programme|Venue website|Welcome video", Rows(folder));
                session.Do("back");
                Assert.Contains("== News ==", session.Do("tap News"));
            }
        }

        [Fact]
        public void A_folder_lists_its_children_searches_and_refreshes_and_a_tile_folder_shows_them_as_tiles()
        {
            using (var session = new LibrariesSession())
            {
                session.DoUntil("screen", "] News");
                session.DoUntil("tap Conference documents", "Welcome video");
                Assert.Equal("Programme", Rows(session.Do("type Search PROG")));
                Assert.Equal("Speaker slides|Programme|Venue website|Welcome video", Rows(session.Do("type Search ")));
                Assert.Equal("Speaker slides|Programme|Venue website|Welcome video", Rows(session.Do("pull")));

                var tiles = session.DoUntil("row 1", "Keynote slides");
                Assert.Contains("== Speaker slides ==", tiles);
                Assert.Contains("== Keynote slides ==", session.DoUntil("tap Keynote slides", "== Keynote slides =="));
                Assert.Contains("== Speaker slides ==", session.Do("back"));
                Assert.Contains("== Conference documents ==", session.Do("back"));
            }
        }

        [Fact]
        public void Library_items_open_from_their_folders_as_web_page_pdf_and_video_and_not_offline()
        {
            using (var session = new LibrariesSession())
            {
                session.DoUntil("go LibraryFoldersPage", "Training");
                Assert.Equal("Sales toolkit · (2)|Training · (1)", Rows(session.Do("screen")));
                Assert.Contains("Sorry we didn't find anything.", session.Do("type Search zzz"));
                var cleared = session.Do("type Search ");
                Assert.Equal("Sales toolkit · (2)|Training · (1)", Rows(cleared));
                Assert.DoesNotContain("Sorry", cleared);
                var items = session.DoUntil("tap Sales toolkit", "-- Online --");
                Assert.Contains("-- Pricing --", items);
                var found = session.Do("type Search PRICE");
                Assert.Equal("Price list 2026.pdf · Current list prices.", Rows(found));
                Assert.DoesNotContain("-- Online --", found);
                Assert.Contains("-- Online --", session.Do("type Search "));

                session.Do("row 2");
                // The page loads its address once its progress bar has run (900 ms).
                Assert.Contains("web: https://products.example/", session.Do("wait 1000"));
                session.Do("back");
                Assert.Contains("== Price list 2026.pdf ==", session.DoUntil("row 1", "== Price list 2026.pdf =="));
                var pdf = session.Find<PDFWebView>().Single().Uri;
                Assert.True(File.Exists(pdf));
                Assert.Contains(">> share: Export:  [" + pdf + "]", session.Do("tap Export"));
                session.Do("back");
                session.Do("back");

                session.DoUntil("tap Training", "Objection handling");
                Assert.Contains("== Objection handling ==", session.Do("row 1"));
                Assert.StartsWith("https://media.example/renvano/objections.mp4?access_token=", session.Find<VideoPlayer>().Single().Source);
                session.Do("back");
                session.Do("offline");
                var offline = session.Do("row 1");
                Assert.Contains(">> toast: No internet", offline);
                Assert.Contains("== Training ==", offline);
            }
        }

        [Fact]
        public void With_no_libraries_the_folder_search_and_its_reset_keep_the_page()
        {
            using (var session = new LibrariesSession())
            {
                session.DoUntil("screen", "] News");
                session.Do("offline");
                Assert.Contains("Sorry there are no libraries available", session.DoUntil("go LibraryFoldersPage", "Sorry"));
                Assert.Contains("Sorry we didn't find anything.", session.Do("type Search zzz"));
                // The reset finds no folders loaded and shows the empty list.
                Assert.DoesNotContain("could not type", session.Do("type Search "));
            }
        }

        [Fact]
        public void Pdf_web_video_and_placeholder_pages_open_by_name_with_their_parameters()
        {
            using (var session = new LibrariesSession())
            {
                session.DoUntil("screen", "] News");
                Assert.Contains("== Programme ==", session.DoUntil("go PdfViewPage?id=d0000000-0000-4000-8000-000000000001", "== Programme =="));
                Assert.StartsWith("%PDF", File.ReadAllText(session.Find<PDFWebView>().Single().Uri));
                session.Do("back");

                session.Do("go WebViewPage?url=https%3A%2F%2Fvenue.example%2F&title=Venue");
                Assert.Contains("web: https://venue.example/", session.Do("wait 1000"));
                session.Do("back");

                Assert.Contains("== Welcome ==", session.Do("go VideoPage?url=https%3A%2F%2Fmedia.example%2Fw.mp4&title=Welcome"));
                Assert.Equal("https://media.example/w.mp4?access_token=" + session.Token, session.Find<VideoPlayer>().Single().Source);
                Assert.Contains(session.Get("api/LibraryDownloadAuditApi/GetAll"), a => (string)a["FileName"] == "Welcome" && (long)a["TargetFlags"] == 1);
                session.Do("back");
                session.Do("go VideoPage?url=https%3A%2F%2Fmedia.example%2Fw.mp4%3Fv%3D2&title=Welcome");
                Assert.Equal("https://media.example/w.mp4?v=2&access_token=" + session.Token, session.Find<VideoPlayer>().Single().Source);
                session.Do("back");

                var placeholder = session.Do("go PlaceholderPage?title=Coming soon");
                Assert.Contains("== Coming soon ==", placeholder);
                Assert.Contains("Sorry but we currently don't have content for you.", placeholder);
            }
        }

        [Fact]
        public void Both_audio_pages_open_with_the_player_fields()
        {
            using (var session = new LibrariesSession())
            {
                foreach (var route in new[] { "AudioPage", "LibraryAudioPage" })
                {
                    var audio = session.Do("go " + route);
                    Assert.Contains("== Benny Mayengani ==", audio);
                    Assert.Contains("2:36", audio);
                    Assert.Contains("5:12", audio);
                    Assert.Contains("(Play/Pause)", audio);
                    session.Do("back");
                }
            }
        }

        [Fact]
        public void Posts_show_their_details_take_comments_and_likes_and_open_their_attachment()
        {
            using (var session = new LibrariesSession())
            {
                session.DoUntil("screen", "] News");
                session.DoUntil("tap News", "row 3");
                Assert.Contains("row 3", session.DoUntil("pull", "row 3"));
                var post = session.DoUntil("row 1", "Loved the race.");
                Assert.Contains("== Day one highlights ==", post);
                Assert.Contains("A full Main Hall for the keynote and a muddy amazing race.", post);
                Assert.Contains("Carla Naidoo · 1 h ago · Loved the race.", post);

                session.Do("type \"Write a comment...\" Lovely day");
                Assert.Contains("Lovely day", session.DoUntil("enter \"Write a comment...\"", "Anna Botha · "));
                Assert.Equal("3", session.Phone.CurrentPage.FindByName<Label>("CommentCount").Text);
                session.Do("offline");
                session.Do("type \"Write a comment...\" Not sent");
                Assert.DoesNotContain("Not sent", session.Do("enter \"Write a comment...\""));
                Assert.Equal("3", session.Phone.CurrentPage.FindByName<Label>("CommentCount").Text);
                session.Do("online");
                session.DoUntil("tap Like", "3\n    likes");
                Assert.Equal("3", session.Phone.CurrentPage.FindByName<Label>("likeCount").Text);
                session.Do("back");

                session.DoUntil("row 3", "Thanks for sharing.");
                Assert.Contains("== programme ==", session.DoUntil("tap pdf_indicator_icon.png", "== programme =="));
                session.Do("back");
                session.Do("back");
                session.DoUntil("row 2", "== Keynote recording ==");
                Assert.Contains("== keynote ==", session.Do("tap pdf_indicator_icon.png"));
                Assert.EndsWith("/StoredFile/Download/20?access_token=" + session.Token, session.Find<VideoPlayer>().Single().Source);
                session.Do("back");
                Assert.Contains("== Gallery ==", session.Do($"go PostListPage?id={LibrariesSession.GalleryId}&LibraryTitle=Gallery"));
                Assert.DoesNotContain("row 1", session.Do("wait 1000"));
            }
        }

        [Fact]
        public void A_photo_added_to_the_gallery_is_uploaded_and_shows_in_its_grid()
        {
            using (var session = new LibrariesSession())
            {
                var photo = Path.Combine(session.Folder, "stage.png");
                File.Copy(Path.Combine(System.AppContext.BaseDirectory, "files", "banner.png"), photo);
                session.DoUntil("screen", "] Gallery");
                session.DoUntil("tap Gallery", "fileApi/get/2");
                var left = session.Phone.CurrentPage;
                session.Do("back");
                session.DoUntil("tap Gallery", "fileApi/get/2");
                Assert.Equal(2, Images(session.Do("screen")));

                session.Do("answer Choose from gallery");
                session.Do("answer " + photo);
                Assert.Contains("== GalleryAddImagePage ==", session.Do("tap ()"));
                session.Do("type CommentEditor Stage set up");

                Assert.Contains(">> alert: You have succesfully added the image", session.DoUntil("tap Upload Now", "succesfully"));
                var added = session.Get("api/v2/ContentLibraries/All")["data"].Single(c => (string)c["Description"] == "Stage set up");
                Assert.Equal((LibrariesSession.GalleryId, 1L), ((string)added["FolderId"], (long)added["CreatedByUserId"]));
                session.DoUntil("screen", $"fileApi/get/{added["ContentId"]}?");
                Assert.Equal(3, Images(session.Do("screen")));
                // The gallery page left before is not reloaded by the upload.
                Assert.Equal(2, left.Descendants().OfType<FFImageLoading.Forms.CachedImage>().Count());
            }
        }

        [Fact]
        public void A_gallery_image_shows_its_poster_likes_and_comments_takes_new_ones_and_shares()
        {
            using (var session = new LibrariesSession())
            {
                session.DoUntil("screen", "] Gallery");
                session.DoUntil("tap Gallery", "fileApi/get/2");
                var image = session.DoUntil("tap 1", "1 comments");
                Assert.Contains("== Opening night ==", image);
                Assert.Contains("Admin", image);
                Assert.Contains("The Main Hall before the keynote.", image);
                Assert.Contains("1 likes", image);

                Assert.Contains("2 likes", session.DoUntil("tap Like", "2 likes"));
                Assert.Contains("1 likes", session.DoUntil("tap Like", "1 likes"));
                // The cached comments hold the withdrawn like once, with its new rating.
                var likes = BlobCacheProvider.LorverelBlobCache.GetObject<List<Comment>>("Comments").Wait()
                    .Where(c => c.PostedByUserId == 1 && c.OwnerId == "d0000000-0000-4000-8000-000000000005" && c.Text == null);
                Assert.Equal(new[] { 0 }, likes.Select(c => c.Rating));
                session.Do("back");
                Assert.Contains("1 likes", session.DoUntil("tap 1", "1 comments"));

                session.Do("tap Add comment");
                Assert.Contains(">> alert: Please enter a comment", session.Do("tap Submit"));
                session.Do("type CommentEditor Nice one");
                var commented = session.DoUntil("tap Submit", "2 comments");
                Assert.Contains("== Opening night ==", commented);
                Assert.Contains("Anna Botha · ", commented);

                var all = session.Do("tap View all comments");
                Assert.Contains("What a night!", all);
                Assert.Contains("Nice one", all);
                session.Do("back");
                Assert.Contains(">> share: Export:  [", session.Do("tap shareIcon.png"));
            }
        }

        [Fact]
        public void With_the_full_image_view_a_tap_opens_the_carousel_at_that_image()
        {
            using (var session = new LibrariesSession())
            {
                ModuleLoader.Container.Resolve<ILibraryModuleConfiguration>().GalleryDetailViewType = GalleryDetailViewType.FullIMage;
                session.DoUntil("screen", "] Gallery");
                session.DoUntil("tap Gallery", "fileApi/get/2");
                session.Do("tap 2");

                var carousel = (CarouselPage)session.Phone.CurrentPage.Parent;
                Assert.Equal(2, carousel.Children.Count);
                Assert.Same(carousel.Children[1], carousel.CurrentPage);
                Assert.Contains($"image: http://test.conference.example/api/fileApi/get/2?access_token={session.Token}\n", session.Do("screen"));
            }
        }

        [Fact]
        public void The_tabbed_gallery_shows_my_photos_event_photos_and_every_photo()
        {
            using (var session = new LibrariesSession(2, "ben.mokoena@testdomain.example", "Ben#2024", "Ben", "Mokoena"))
            {
                ModuleLoader.Container.Resolve<ILibraryModuleConfiguration>().GalleryViewType = GalleryViewType.TabbedGalleryView;
                session.DoUntil("screen", "] Gallery");
                session.DoUntil($"go GalleryTabbedPage?id={LibrariesSession.GalleryId}&title=Gallery", "image: http");

                Assert.Equal(1, Images(session.Do("tap My Photos")));
                Assert.Equal(1, Images(session.Do("tap Event Photos")));
                Assert.Equal(2, Images(session.Do("tap Feeds")));
            }
        }
    }
}
