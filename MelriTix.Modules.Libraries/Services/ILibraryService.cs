using MelriTix.Core.Models;
using MelriTix.Modules.Libraries.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelriTix.Modules.Libraries.Services
{
    /// <summary>
    /// Library contents, library items, posts, comments, likes and users from the backend, kept in
    /// the local caches.
    /// </summary>
    public interface ILibraryService
    {
        Task SyncRootFolders();
        Task<IEnumerable<LibraryContent>> GetAllLibraryContentAsync(string folderId = null);
        IObservable<IEnumerable<LibraryItem>> GetAllLibraries();
        Task<List<LibraryContent>> SearchAsync(string term, string folderId = null);
        Task<List<LibraryItem>> SearchLibraryItemAsync(string term);
        Task<LibraryContent> AddLibraryContentAsync(LibraryContent libraryContent);
        Task<Comment> SaveCommentAsync(Comment comment);
        Task<Comment> UpdateCommentAsync(Comment comment);
        IObservable<List<Comment>> GetCommentsAsync(string libraryContentId);
        IObservable<IEnumerable<UserModel>> GetUsers();
        Task<List<PostItem>> GetRemotePostsAsync(string libraryId);
        Task<List<CommentItem>> GetRemoteCommentsAsync(string postId);
        Task<CommentItem> PostRemoteCommentAsync(CommentItem comment);
        Task<LikeItem> PostRemoteCommentAsync(LikeItem likeItem);
        void PostLibraryDownloadAudit(LibraryDownloadAudit libraryDownloadAudit);
    }
}
